/*
 * Entry point that reads the update command from its first argument, which must be Base64 text
 * whose UTF-8 bytes hold a serialized CmdInfo. It stores the decoded command in the shared
 * WUpdater.Instance context before the FrmUpdater window is created. A missing or unreadable
 * argument shows a message box and exits without opening any form.
 */
using System;
using System.Text;
using System.Windows.Forms;
using Localization;
using Updater;
using Updater.Model;
using Updater.Update;
using Updater.Util;

namespace Launcher
{
    static class Startup
    {
        /// <summary>
        /// 应用程序的主入口点
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [STAThread]
        private static void Main(string[] args)
        {
            if (args.Length == 0)
            {
                MessageBox.Show(StringTable.GetString(11286), StringTable.GetString(10814), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            try
            {
                // Decoding runs Base64, then UTF-8, then XML. A failure in any of these steps
                // reaches the catch, so the context is never left partly set.
                CmdInfo cmdInfo = XMLSerializeHelper.XmlDeserializeFromString<CmdInfo>(Encoding.UTF8.GetString(Convert.FromBase64String(args[0])));
                WUpdater.Instance.Context.CmdInfo = cmdInfo;
            }
            catch (Exception)
            {
                MessageBox.Show(StringTable.GetString(11314), StringTable.GetString(10814), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new FrmUpdater());
        }
    }
}
