/*
 * Drives the shared WUpdater instance from a window. The constructor subscribes to its Report,
 * UpdateFound, Complete and Error events, and the Shown handler starts it. Each handler uses
 * Invoke to run on the UI thread before touching controls. The canClose flag is set by Complete,
 * by Error or by a failed start, and closing is cancelled with a prompt until then. On success the
 * update button appears, and it runs the updated app before closing.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Localization;
using Updater.Model.Events;
using Updater.Update;

namespace Updater
{
    public partial class FrmUpdater : Form
    {
        /// <summary>
        /// Stays false while an update runs. FormClosing refuses to close until a completion, an
        /// error or a failed start sets it.
        /// </summary>
        private bool canClose;

        public FrmUpdater()
        {
            InitializeComponent();

            WUpdater.Instance.Report += (b, e) => this.Invoke(new Action(() =>
            {
                this.lbMsg.Text = e.Msg;
                // Skipped when Total is zero, which avoids dividing by zero. For example, Index 3
                // of Total 12 gives 25 percent.
                if (e.Total > 0)
                    this.pbProgress.Value = Convert.ToInt32((e.Index * 100f) / e.Total);
            }));
            WUpdater.Instance.UpdateFound += (b, e) => this.Invoke(new Action(() =>
            {
                this.lbLocalVersion.Text = GetString(14290) + e.LocalVersion;
                this.lbRemoteVersion.Text = GetString(14304) + e.RemoteVersion;
                this.lbUpdateTime.Text = GetString(14318) + e.UpdateTime;

                this.webBrowser.DocumentText = GetString(14332) + Properties.Resources.GetResourceString() + GetString(14386) + e.UpdateContent;

                this.Text = this.Text + " - " + e.AppName;
                this.btnUpdate.Text = GetString(14420) + e.AppName;
            }));
            WUpdater.Instance.Complete += (b, e) => this.Invoke(new Action(() =>
            {
                this.canClose = true;
                if (e.Success)
                {
                    this.btnUpdate.Enabled = true;
                    this.btnUpdate.Visible = true;
                    // Grows the form by the button height plus a 10 pixel margin, 43 pixels with
                    // the designer's 33 pixel button, so the newly shown button fits.
                    this.Height = this.Height + (this.btnUpdate.Height + 10);
                }
            }));

            WUpdater.Instance.Error += (b, e) => this.Invoke(new Action(() =>
            {
                // Must be set before Close, otherwise FormClosing would cancel the close.
                this.canClose = true;
                MessageBox.Show(e.Msg, Properties.Resources.warning, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                this.Close();
            }));

            this.Icon = Properties.Resources.GetIcon();
        }

        private static string GetString(int id)
        {
            return StringTable.GetString(id);
        }

        private void FrmUpdater_Shown(object sender, EventArgs e)
        {
            try
            {
                WUpdater.Instance.Start();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Properties.Resources.warning, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                this.canClose = true;
                this.Close();
            }
        }

        private void FrmUpdater_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (!canClose)
            {
                MessageBox.Show(Properties.Resources.prompt, Properties.Resources.warning, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                e.Cancel = true;
                return;
            }

            // If the running executable's file name differs, ignoring case, from the assembly name
            // plus a suffix, a hidden process is started with the executable path in its
            // arguments.
            if (Path.GetFileName(Application.ExecutablePath).ToUpper() != (Assembly.GetExecutingAssembly().GetName().Name + GetString(10846)).ToUpper())
            {
                var info = new ProcessStartInfo(GetString(10858), GetString(10876) + Application.ExecutablePath + GetString(10964));
                info.WindowStyle = ProcessWindowStyle.Hidden;
                info.CreateNoWindow = true;

                Process.Start(info);
            }
        }

        private void btnUpdate_Click(object sender, EventArgs e)
        {
            // canClose is already true here, because only a successful Complete enables this
            // button, so the following Close goes through.
            WUpdater.Instance.Context.RunUpdatedApp();
            this.Close();
        }
    }
}
