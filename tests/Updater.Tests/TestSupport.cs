using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Updater.Tests
{
    /// <summary>
    /// Answers the message boxes that code under test shows, and records their texts.
    /// </summary>
    public static class MessageBoxes
    {
        public static List<string> WhileRunning(Action action)
        {
            var texts = new List<string>();
            var done = false;
            var watcher = new Thread(() =>
            {
                while (!Volatile.Read(ref done))
                {
                    foreach (var box in Application.OpenForms.Cast<Form>().ToArray()
                                 .Where(f => f.GetType().Name == "MessageBoxForm" && f.Visible && f.IsHandleCreated))
                    {
                        lock (texts)
                            texts.Add((string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box));
                        box.Invoke(new Action(box.Close));
                    }
                    Thread.Sleep(50);
                }
            }) { IsBackground = true };
            watcher.Start();
            try { action(); }
            finally { Volatile.Write(ref done, true); watcher.Join(); }
            return texts;
        }
    }

    public static class TestFiles
    {
        public static string NewDirectory()
        {
            var dir = Path.Combine(Path.GetTempPath(), "updater-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        public static void Zip(string zipFile, string password, params (string name, string text)[] entries)
        {
            using (var zip = new ZipOutputStream(File.Create(zipFile)) { Password = password })
            {
                foreach (var (name, text) in entries)
                {
                    zip.PutNextEntry(new ZipEntry(name));
                    var bytes = Encoding.UTF8.GetBytes(text);
                    zip.Write(bytes, 0, bytes.Length);
                }
            }
        }
    }
}
