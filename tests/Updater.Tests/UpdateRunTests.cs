/*
 * Runs the updater end to end against a throwaway Scenario that holds an app folder, a manifest,
 * packages and a local server. Each test prepares the manifest and files, then drives either the
 * form through Window, the synchronous Start run, or WUpdater.CheckUpdateSync, and afterwards
 * checks file contents, server requests and error messages. All tests share the WUpdater.Instance
 * singleton, whose Context carries CmdInfo, UpdateInfo and LogFile from one run to the next, so
 * tests that set a log file reset it to null before they finish.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using Updater.Model;
using Updater.Update;
using Xunit;

namespace Updater.Tests
{
    public class UpdateRunTests
    {
        [Fact]
        public void NewerVersionIsInstalledAndTheButtonStartsTheApp()
        {
            using (var s = new Scenario())
            {
                s.WriteAppFile("readme.txt", "old");
                // A stale PackageSize in the manifest gives way to the length the server sends.
                s.AddPackage("readme.txt", UpdateMethod.Always, "new readme").PackageSize = 9999;
                // This package is protected by the same password the manifest declares on the next
                // line, and SkipIfExists still installs it because doc/guide.txt is not written
                // beforehand.
                s.AddPackage("doc/guide.txt", UpdateMethod.SkipIfExists, "guide v2", password: "secret");
                s.Manifest.PackagePassword = "secret";
                s.Publish();
                // The command info is put on the shared context before the Window is created, so
                // the form works on this scenario's folders and server.
                WUpdater.Instance.Context.CmdInfo = s.Cmd;
                using (var w = new Window())
                {
                    // WaitFor polls until the update button is visible and enabled, and the file
                    // asserts below rely on the install having finished by then.
                    Assert.True(w.WaitFor(() => w.Get("btnUpdate", c => c.Visible && c.Enabled)));
                    Assert.EndsWith("1.0.0.0", w.Get("lbLocalVersion", c => c.Text));
                    Assert.EndsWith("1.0.0.1", w.Get("lbRemoteVersion", c => c.Text));
                    Assert.EndsWith("2026-12-18 10:00:00", w.Get("lbUpdateTime", c => c.Text));
                    Assert.Equal("新的说明", WUpdater.Instance.Context.UpdateInfo.Description);

                    Assert.Equal("new readme", File.ReadAllText(s.AppFile("readme.txt")));
                    Assert.Equal("guide v2", File.ReadAllText(s.AppFile("doc/guide.txt")));
                    // An empty temp root shows that downloaded packages are cleared once they have
                    // been installed.
                    Assert.Empty(Directory.GetFileSystemEntries(s.Cmd.UpdateTempRoot));

                    // Get is used only to run the click on the control; the 0 returned by the
                    // lambda is discarded.
                    w.Get("btnUpdate", c => { ((Button)c).PerformClick(); return 0; });
                    Process app = null;
                    // The started app is found by its command line read from procfs; it is then
                    // killed so it does not outlive the test.
                    Assert.True(w.WaitFor(() => (app = Process.GetProcesses().FirstOrDefault(p => CommandLine(p).Contains(s.Cmd.AppFullFileName))) != null));
                    app.Kill();
                }
            }
        }

        [Fact]
        public void OnlyTheFilesThatTheRulesSelectAreUpdated()
        {
            using (var s = new Scenario())
            {
                foreach (var name in new[] { "always.txt", "skip-exists.txt", "ignore.txt", "hash.txt", "size.txt" })
                    s.WriteAppFile(name, "old");
                File.Copy(s.Cmd.AppFullFileName, s.AppFile("lib.dll"));
                File.Copy(s.Cmd.AppFullFileName, s.AppFile("same.dll"));

                s.AddPackage("always.txt", UpdateMethod.Always, "new");
                // Packages given no content are expected to be skipped by their rules, so their
                // content is never needed.
                s.AddPackage("skip-exists.txt", UpdateMethod.SkipIfExists);
                s.AddPackage("missing-skip-exists.txt", UpdateMethod.SkipIfExists, "new");
                s.AddPackage("missing-skip-not-exist.txt", UpdateMethod.SkipIfNotExist);
                s.AddPackage("ignore.txt", UpdateMethod.Ignore);
                s.AddPackage("missing-ignore.txt", UpdateMethod.Ignore);
                s.AddPackage("missing.txt", UpdateMethod.VersionCompare, "new");
                // A hash of "00" cannot match the file on disk, so the hash check selects this
                // file for update.
                s.AddPackage("hash.txt", UpdateMethod.VersionCompare, "new", level: FileVerificationLevel.Hash).FileHash = "00";
                // The local "old" is 3 bytes long and the manifest says 4, so the size check
                // selects it.
                s.AddPackage("size.txt", UpdateMethod.VersionCompare, "new", level: FileVerificationLevel.Size).FileSize = 4;
                s.AddPackage("lib.dll", UpdateMethod.VersionCompare, "new", level: FileVerificationLevel.Version).Version = "1.0.0.1";
                // same.dll agrees on hash, version and size, so none of the three checks selects
                // it.
                var same = s.AddPackage("same.dll", UpdateMethod.VersionCompare, level: FileVerificationLevel.Hash | FileVerificationLevel.Version | FileVerificationLevel.Size);
                same.FileHash = Util.Toolkit.GetFileHash(s.AppFile("same.dll"));
                same.Version = "1.0.0.0";
                same.FileSize = new FileInfo(s.AppFile("same.dll")).Length;

                Assert.True(s.Start().Success);

                var updated = new[] { "always.txt", "missing-skip-exists.txt", "missing.txt", "hash.txt", "size.txt", "lib.dll" };
                // The expected list keeps the manifest order, which also checks that
                // PackagesToUpdate preserves it.
                Assert.Equal(updated, WUpdater.Instance.PackagesToUpdate.Select(p => p.FilePath));
                Assert.All(updated, f => Assert.Equal("new", File.ReadAllText(s.AppFile(f))));
                Assert.Equal("old", File.ReadAllText(s.AppFile("skip-exists.txt")));
                Assert.Equal("old", File.ReadAllText(s.AppFile("ignore.txt")));
                Assert.False(File.Exists(s.AppFile("missing-skip-not-exist.txt")) || File.Exists(s.AppFile("missing-ignore.txt")));
            }
        }

        [Fact]
        public void NoNewerVersionReportsTheErrorAndChangesNothing()
        {
            using (var s = new Scenario())
            {
                s.Cmd.LogFile = Path.Combine(s.Root, "update.log");
                // Equal local and remote versions give the run no newer version to install.
                s.Manifest.AppVersion = "1.0.0.0";
                s.WriteAppFile("readme.txt", "old");
                s.AddPackage("readme.txt", UpdateMethod.Always, "new");

                var run = s.Start();

                Assert.False(run.Success);
                // The user-facing message is a fixed prefix followed by the log file path, while
                // the cause is carried on Error.Exception.
                Assert.Equal("更新出错,详细信息请查看日志文件" + s.Cmd.LogFile, run.Error.Msg);
                Assert.Equal("没有发现新的版本", run.Error.Exception.Message);
                // Only the manifest is fetched, which shows that no package download starts when
                // there is no newer version.
                Assert.Equal(new[] { "update.xml" }, s.Server.Requests);
                Assert.Equal("old", File.ReadAllText(s.AppFile("readme.txt")));
                // The log file is cleared from the shared context so later tests do not write to
                // it.
                WUpdater.Instance.Context.LogFile = null;
            }
        }

        [Fact]
        public void GzippedOrBomManifestIsReadAndPlainDescriptionStaysAsItIs()
        {
            using (var s = new Scenario())
            {
                // The same manifest is read first gzip-compressed and then with a byte order mark,
                // and each time the check still finds the newer version.
                s.Publish(gzip: true);
                Assert.True(WUpdater.CheckUpdateSync(s.Cmd));
                Assert.Equal("新的说明", WUpdater.Instance.Context.UpdateInfo.Description);

                // A description that is not valid base64 is kept verbatim rather than decoded.
                s.Manifest.Description = "<b>not base64</b>";
                s.Publish(bom: true);
                Assert.True(WUpdater.CheckUpdateSync(s.Cmd));
                Assert.Equal("<b>not base64</b>", WUpdater.Instance.Context.UpdateInfo.Description);
            }
        }

        [Fact]
        public void FailedDownloadIsRetriedThenTheUpdateFails()
        {
            using (var s = new Scenario())
            {
                s.WriteAppFile("readme.txt", "old");
                s.AddPackage("readme.txt", UpdateMethod.Always, "new");
                // lost.txt is given no content, and the test expects every request for it to fail.
                var pkg = s.AddPackage("lost.txt", UpdateMethod.Always);

                var run = s.Start();

                Assert.False(run.Success);
                Assert.Equal("更新包下载失败", run.Error.Exception.Message);
                // One first attempt plus the retries: with MaxRetryDownloadCount at 3, the package
                // name would appear 4 times in the requests.
                Assert.Equal(1 + s.Cmd.MaxRetryDownloadCount, s.Server.Requests.Count(r => r == pkg.PackageName));
                // readme.txt is unchanged because the download failure stops the run before any
                // file is replaced.
                Assert.Equal("old", File.ReadAllText(s.AppFile("readme.txt")));
            }
        }

        [Fact]
        public void FileThatCannotBeReplacedRollsTheUpdateBack()
        {
            using (var s = new Scenario())
            {
                s.WriteAppFile("a.txt", "old");
                // A file named blocker stands where blocker/c.txt needs a folder, so the install
                // fails after a.txt and b.txt were queued, and the rollback must restore a.txt and
                // remove b.txt.
                s.WriteAppFile("blocker", "a file where a folder must go");
                s.AddPackage("a.txt", UpdateMethod.Always, "new");
                s.AddPackage("b.txt", UpdateMethod.Always, "new");
                s.AddPackage("blocker/c.txt", UpdateMethod.Always, "new");

                var run = s.Start();

                Assert.False(run.Success);
                Assert.Equal("更新文件失败", run.Error.Exception.Message);
                Assert.Equal("old", File.ReadAllText(s.AppFile("a.txt")));
                Assert.False(File.Exists(s.AppFile("b.txt")));
            }
        }

        [Fact]
        public void ClosingWhileUpdatingIsRefusedWithPrompt()
        {
            // The form is constructed but never shown; only its closing handler is exercised.
            var form = new FrmUpdater();
            try
            {
                var closing = new FormClosingEventArgs(CloseReason.UserClosing, false);
                // The private closing handler is invoked through reflection, and the texts of any
                // message boxes it shows are captured.
                var texts = MessageBoxes.WhileRunning(() => typeof(FrmUpdater)
                    .GetMethod("FrmUpdater_FormClosing", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(form, new object[] { form, closing }));

                Assert.True(closing.Cancel);
                // Exactly one prompt is expected, and its text comes from the assembly's
                // resources.
                Assert.Equal(new[] { new ResourceManager("Updater.Properties.Resources", typeof(FrmUpdater).Assembly).GetString("prompt") }, texts);
            }
            finally
            {
                // Handlers registered for capturing message boxes are removed so they do not
                // affect later tests.
                Window.DropHandlers();
            }
        }

        [Fact]
        public void RelativeLogFileBesideTheProgramGetsTheTraceLines()
        {
            using (var s = new Scenario())
            {
                // A relative log path is resolved against Application.StartupPath, which is where
                // the test reads it back.
                s.Cmd.LogFile = Path.Combine("logs", Guid.NewGuid() + ".log");
                var log = Path.Combine(Application.StartupPath, s.Cmd.LogFile);
                Directory.CreateDirectory(Path.GetDirectoryName(log));
                // The earlier line shows that trace output is appended to the log rather than
                // overwriting it.
                File.WriteAllText(log, "before" + Environment.NewLine);
                s.Publish();
                try
                {
                    WUpdater.CheckUpdateSync(s.Cmd);
                    var text = File.ReadAllText(log);
                    Assert.StartsWith("before", text);
                    Assert.Contains("远程版本:1.0.0.1", text);
                    Assert.Contains("时间: ", text);
                }
                finally
                {
                    WUpdater.Instance.Context.LogFile = null;
                    File.Delete(log);
                }
            }
        }

        [Fact]
        public void CheckUpdateSyncAnswersWhetherTheServerHasANewerVersion()
        {
            using (var s = new Scenario())
            {
                s.Publish();
                Assert.True(WUpdater.CheckUpdateSync(s.Cmd));
                // With the server disposed, the check returns false instead of throwing.
                s.Server.Dispose();
                Assert.False(WUpdater.CheckUpdateSync(s.Cmd));
            }
            using (var s = new Scenario())
            {
                s.Manifest.AppVersion = "1.0.0.0";
                s.Publish();
                Assert.False(WUpdater.CheckUpdateSync(s.Cmd));
            }
        }

        private static string CommandLine(Process p)
        {
            // Processes whose cmdline cannot be read yield an empty string, so the search skips
            // them instead of failing.
            try { return File.ReadAllText("/proc/" + p.Id + "/cmdline"); } catch (Exception) { return ""; }
        }
    }
}
