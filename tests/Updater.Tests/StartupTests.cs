/*
 * Runs the program's non-public Startup.Main by reflection with missing or bad arguments and
 * checks the one message box each shows. It also checks that FenreNo.SharpZipLib's FastZip
 * extracts a password-protected zip into nested folders.
 */
using System.IO;
using System.Reflection;
using FenreNo.SharpZipLib.Zip;
using Updater.Update;
using Xunit;

namespace Updater.Tests
{
    public class StartupTests
    {
        private static void RunMain(params string[] args)
        {
            typeof(WUpdater).Assembly.GetType("Launcher.Startup")
                .GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static)
                .Invoke(null, new object[] { args });
        }

        [Fact]
        public void StartWithoutOrWithBadArgumentShowsItsMessageAndEnds()
        {
            // With no argument, or one that is not base64, Main shows one box and returns; the
            // texts are the StringTable texts of ids 11286 and 11314.
            Assert.Equal(new[] { "[11286]" }, MessageBoxes.WhileRunning(() => RunMain()));
            Assert.Equal(new[] { "[11314]" }, MessageBoxes.WhileRunning(() => RunMain("not base64!")));
        }

        [Fact]
        public void FastZipExtractsPasswordProtectedZip()
        {
            var dir = TestFiles.NewDirectory();
            var zip = Path.Combine(dir, "p.zip");
            TestFiles.Zip(zip, "secret", ("a/b.txt", "hello"));

            var fz = new FastZip(new FastZipEvents()) { Password = "secret" };
            fz.ExtractZip(zip, Path.Combine(dir, "out"), null);

            Assert.Equal("hello", File.ReadAllText(Path.Combine(dir, "out", "a", "b.txt")));
        }
    }
}
