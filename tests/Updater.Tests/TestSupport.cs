/*
 * Shared helpers for the updater tests: temporary folders and zip files, a local HTTP server for
 * the manifest and packages, and a Scenario that wires these into a CmdInfo and runs
 * WUpdater.Instance until Complete. A Window hosts FrmUpdater on its own UI thread. Scenario and
 * Window both work on the single WUpdater.Instance, and MessageBoxes watches
 * Application.OpenForms. Parallel test runs are turned off because two tests would otherwise share
 * that instance and those forms.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using ICSharpCode.SharpZipLib.Zip;
using Updater.Model;
using Updater.Model.Events;
using Updater.Update;
using Updater.Util;
using ErrorEventArgs = Updater.Model.Events.ErrorEventArgs;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Updater.Tests
{
    /// <summary>
    /// Answers the message boxes that code under test shows, and records their texts.
    /// </summary>
    public static class MessageBoxes
    {
        /// <summary>
        /// Runs action on the calling thread while a background thread closes each visible message
        /// box form it finds and records its text in the order found. The list is complete on
        /// return because the watcher is joined first.
        /// </summary>
        public static List<string> WhileRunning(Action action)
        {
            var texts = new List<string>();
            var done = false;
            var watcher = new Thread(() =>
            {
                while (!Volatile.Read(ref done))
                {
                    // ToArray takes a snapshot, since closing boxes changes Application.OpenForms
                    // during the loop; the form type and its private msgbox_text field are matched
                    // by name through reflection.
                    foreach (var box in Application.OpenForms.Cast<Form>().ToArray()
                                 .Where(f => f.GetType().Name == "MessageBoxForm" && f.Visible && f.IsHandleCreated))
                    {
                        lock (texts)
                            texts.Add((string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box));
                        // Close runs on the box's own thread through Invoke, which lets the
                        // message box blocking action return.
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
            // A GUID in N format gives each call a fresh folder under updater-tests in the temp
            // path; nothing here deletes it.
            var dir = Path.Combine(Path.GetTempPath(), "updater-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// Writes each (name, text) pair as an entry holding the UTF-8 bytes of text; a name such
        /// as a/b.txt keeps its folder part, so extraction makes a/b.txt under the target.
        /// Disposing the stream finishes the archive and closes the file.
        /// </summary>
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

    /// <summary>
    /// A plain HTTP file server on 127.0.0.1 over a folder.
    /// </summary>
    public sealed class FileServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        public readonly string Folder = TestFiles.NewDirectory();
        public readonly List<string> Requests = new List<string>();
        public readonly int Port;

        public FileServer()
        {
            // Port 0 lets the system pick a free port; the probe is stopped at once so
            // HttpListener can bind that port on 127.0.0.1.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            listener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
            listener.Start();
            // Serving runs on a background thread, so it does not keep the test process alive.
            new Thread(Serve) { IsBackground = true }.Start();
        }

        /// <summary>
        /// The {0} slot takes a file name; Serve maps the path of such a URL back to a file in
        /// Folder.
        /// </summary>
        public string UrlTemplate => "http://127.0.0.1:" + Port + "/{0}";

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                // GetContext throws once Dispose closes the listener, and the serving thread then
                // ends.
                try { ctx = listener.GetContext(); } catch (Exception) { return; }
                // The path without its leading slash is both the recorded request and the file
                // name under Folder, e.g. /update.xml reads Folder/update.xml.
                var name = ctx.Request.Url.AbsolutePath.TrimStart('/');
                lock (Requests) Requests.Add(name);
                var file = Path.Combine(Folder, name);
                if (File.Exists(file))
                {
                    var bytes = File.ReadAllBytes(file);
                    ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                }
                else
                {
                    // A missing file, such as a package added without content, is answered with
                    // 404 and an empty body.
                    ctx.Response.StatusCode = 404;
                }
                ctx.Response.Close();
            }
        }

        public void Dispose() => listener.Close();
    }

    /// <summary>
    /// An app folder whose App.exe has file version 1.0.0.0, a server with its manifest and
    /// packages, and the CmdInfo that points the updater at both.
    /// </summary>
    public sealed class Scenario : IDisposable
    {
        public readonly FileServer Server = new FileServer();
        public readonly string Root = TestFiles.NewDirectory();
        public readonly CmdInfo Cmd;
        public readonly UpdateInfo Manifest = new UpdateInfo
        {
            AppName = "Demo", AppVersion = "1.0.0.1", UpdateTime = new DateTime(2026, 12, 18, 10, 0, 0),
            Description = Convert.ToBase64String(Encoding.UTF8.GetBytes("新的说明"))
        };

        public Scenario()
        {
            // Two downloads run at a time, with two retries per package, and ExecuteAfterUpdated
            // is on.
            Cmd = new CmdInfo
            {
                UrlTemplate = Server.UrlTemplate, HeadXmlFileName = "update.xml",
                AppRootPath = Path.Combine(Root, "app"), AppFullFileName = Path.Combine(Root, "app", "App.exe"),
                UpdateTempRoot = Path.Combine(Root, "temp"), ExecuteAfterUpdated = true,
                MultipleDownloadCount = 2, MaxRetryDownloadCount = 2
            };
            Directory.CreateDirectory(Cmd.AppRootPath);
            // App.exe is a copy of the updater assembly, whose file version PublicCallTests
            // expects to be 1.0.0.0.
            File.Copy(typeof(WUpdater).Assembly.Location, Cmd.AppFullFileName);
        }

        public string AppFile(string relativePath) => Path.Combine(Cmd.AppRootPath, relativePath);

        public void WriteAppFile(string relativePath, string text)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(AppFile(relativePath)));
            File.WriteAllText(AppFile(relativePath), text);
        }

        /// <summary>
        /// Adds a manifest entry; with content, also the zip package that holds it.
        /// </summary>
        public PackageInfo AddPackage(string filePath, UpdateMethod method, string content = null, string password = null,
            FileVerificationLevel level = FileVerificationLevel.None)
        {
            // The package name replaces each '/' with '_' and appends .zip: b/c.dll gives
            // b_c.dll.zip.
            var pkg = new PackageInfo { FilePath = filePath, PackageName = filePath.Replace('/', '_') + ".zip", Method = method, VerificationLevel = level };
            // Without content no zip is written, so the server answers 404 for it, and PackageSize
            // stays 0, which IsLocalFileValid treats as unknown.
            if (content != null)
            {
                var zip = Path.Combine(Server.Folder, pkg.PackageName);
                TestFiles.Zip(zip, password, (filePath, content));
                // With PackageSize set to the zip's length, IsLocalFileValid compares a download's
                // size with it.
                pkg.PackageSize = new FileInfo(zip).Length;
            }
            Manifest.Packages.Add(pkg);
            return pkg;
        }

        /// <summary>
        /// Writes the manifest: plain, behind a UTF-8 BOM, or gzipped.
        /// </summary>
        public void Publish(bool bom = false, bool gzip = false)
        {
            // Any leading U+FEFF is trimmed from the serialized text, so a BOM appears in the
            // bytes only when bom is set.
            var bytes = Encoding.UTF8.GetBytes(XMLSerializeHelper.XmlSerialize(Manifest).TrimStart('\uFEFF'));
            if (bom) bytes = new byte[] { 0xEF, 0xBB, 0xBF }.Concat(bytes).ToArray();
            if (gzip)
            {
                var ms = new MemoryStream();
                // The GZipStream is disposed before ToArray, so its final block is in the
                // MemoryStream.
                using (var gz = new GZipStream(ms, CompressionMode.Compress)) gz.Write(bytes, 0, bytes.Length);
                bytes = ms.ToArray();
            }
            File.WriteAllBytes(Path.Combine(Server.Folder, Cmd.HeadXmlFileName), bytes);
        }

        /// <summary>
        /// Runs the update as the window does (Context.CmdInfo, then Start) and waits for Complete.
        /// </summary>
        public Run Start()
        {
            // Rewrites the manifest in plain form, replacing any BOM or gzip version written
            // earlier.
            Publish();
            var run = new Run();
            var done = new ManualResetEventSlim();
            // Only the last Error event is kept.
            EventHandler<ErrorEventArgs> onError = (s, e) => run.Error = e;
            EventHandler<CompleteEventArgs> onComplete = (s, e) => { run.Success = e.Success; done.Set(); };
            WUpdater.Instance.Error += onError;
            WUpdater.Instance.Complete += onComplete;
            try
            {
                WUpdater.Instance.Context.CmdInfo = Cmd;
                WUpdater.Instance.Start();
                // Complete must come within 60 s; the private workThread is then joined, so the
                // worker has ended before the caller checks files.
                Assert.True(done.Wait(TimeSpan.FromSeconds(60)));
                ((Thread)typeof(WUpdater).GetField("workThread", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(WUpdater.Instance)).Join();
            }
            finally
            {
                // Handlers come off the shared singleton even when the wait fails, so later runs
                // do not write into this Run.
                WUpdater.Instance.Error -= onError;
                WUpdater.Instance.Complete -= onComplete;
            }
            return run;
        }

        public void Dispose() => Server.Dispose();
    }

    public class Run
    {
        public bool Success;
        public ErrorEventArgs Error;
    }

    /// <summary>
    /// Shows the updater's window on a thread of its own, as Startup does, and reaches into it.
    /// </summary>
    public sealed class Window : IDisposable
    {
        private readonly Thread thread;
        public FrmUpdater Form;

        public Window()
        {
            var shown = new ManualResetEventSlim();
            thread = new Thread(() =>
            {
                // Closing fails in the exe-name check (placeholder strings); keep the window's loop alive.
                Application.ThreadException += (s, e) => { };
                Form = new FrmUpdater();
                Form.Shown += (s, e) => shown.Set();
                Application.Run(Form);
            });
            // WinForms windows need a single-threaded apartment thread.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            // The constructor returns only after the form is shown, so Form is set by then.
            Assert.True(shown.Wait(TimeSpan.FromSeconds(30)));
        }

        public T Get<T>(string control, Func<Control, T> read)
        {
            // The control is found by its private field name and read through Invoke, so it is
            // used on its own UI thread.
            var c = (Control)typeof(FrmUpdater).GetField(control, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Form);
            return (T)Form.Invoke(new Func<T>(() => read(c)));
        }

        public bool WaitFor(Func<bool> condition)
        {
            // Checks up to 600 times at 100 ms, about 60 s, and gives up early with false once the
            // window's thread has ended.
            for (int i = 0; i < 600 && thread.IsAlive; i++)
            {
                if (condition()) return true;
                Thread.Sleep(100);
            }
            return false;
        }

        /// <summary>
        /// Ends the window and drops the handlers that it left on WUpdater.Instance.
        /// </summary>
        public void Dispose()
        {
            if (thread.IsAlive)
            {
                // Disposing the form on its own thread ends Application.Run; the catches cover a
                // form or handle that is already gone.
                try { Form.Invoke(new Action(Form.Dispose)); } catch (ObjectDisposedException) { } catch (InvalidOperationException) { }
                thread.Join(TimeSpan.FromSeconds(10));
            }
            DropHandlers();
        }

        public static void DropHandlers()
        {
            // Nulling the backing fields of these events removes every subscriber on the
            // singleton, not only the window's.
            foreach (var name in new[] { "Report", "UpdateFound", "Complete", "Error" })
                typeof(WUpdater).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(WUpdater.Instance, null);
        }
    }
}
