/*
 * Checks the updater's public helpers one at a time: manifest XML round trips and Clone, size
 * texts, display texts of the flag enums, Toolkit path, hash, version and flag calls, ForEach, and
 * the trace listeners. Expected texts are built from StringTable ids rather than literal text, so
 * the checks hold whatever strings the ids give. The last test uses WUpdater.Instance's context,
 * so it changes the shared trace listeners and checks their count is restored.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Localization;
using Updater.Model;
using Updater.Update;
using Updater.Util;
using Xunit;

namespace Updater.Tests
{
    public class PublicCallTests
    {
        [Fact]
        public void ManifestIsWrittenReadAndCloned()
        {
            var info = new UpdateInfo { AppName = "Demo", AppVersion = "2.1.0.0", PackagePassword = "pw", UpdateTime = new DateTime(2026, 1, 2, 3, 4, 5) };
            info.Packages.Add(new PackageInfo { FilePath = "a.txt", PackageName = "a.zip", Method = UpdateMethod.SkipIfExists | UpdateMethod.VersionCompare, VerificationLevel = FileVerificationLevel.Hash, FileSize = 5, PackageSize = 7 });
            info.Packages.Add(new PackageInfo { FilePath = "b/c.dll", PackageName = "c.zip", Version = "1.2.3.4" });
            // The target's folder does not exist yet, so the write must create it.
            var file = Path.Combine(TestFiles.NewDirectory(), "new folder", "update.xml");

            XMLSerializeHelper.XmlSerializeToFile(info, file);
            var read = XMLSerializeHelper.XmlDeserializeFromString<UpdateInfo>(File.ReadAllText(file));

            // Comparing the serialized text of both objects checks every written field at once,
            // including the combined Method flags.
            Assert.Equal(XMLSerializeHelper.XmlSerialize(info), XMLSerializeHelper.XmlSerialize(read));
            Assert.Equal(UpdateMethod.SkipIfExists | UpdateMethod.VersionCompare, read.Packages[0].Method);
            Assert.Equal("1.2.3.4", read.Packages[1].Version);
            // Truncated XML must give null rather than throw.
            Assert.Null(XMLSerializeHelper.XmlDeserializeFromString<UpdateInfo>("<UpdateInfo><AppName>"));

            var clone = info.Clone();
            Assert.Equal(XMLSerializeHelper.XmlSerialize(info), XMLSerializeHelper.XmlSerialize(clone));
            Assert.NotSame(info.Packages, clone.Packages);
            // Each cloned package is a new object: no package of the clone is found in the
            // original list, whose items are compared by reference since PackageInfo defines no
            // Equals.
            Assert.All(clone.Packages, p => Assert.DoesNotContain(p, info.Packages));
        }

        /// <summary>
        /// Builds an expected size text: digits below 0 picks one format string, otherwise another
        /// format string followed by that many zeros; unit 0 to 4 picks the unit's string.
        /// </summary>
        private static string Size(double value, int digits, int unit)
        {
            var format = digits < 0 ? StringTable.GetString(11562) : StringTable.GetString(11570) + new string('0', digits);
            return value.ToString(format) + StringTable.GetString(new[] { 11686, 11692, 11700, 11708, 11716 }[unit]);
        }

        [Fact]
        public void SizeDescriptionPicksUnitAndDigits()
        {
            // The expected values trace the rules: 921.6 stays in unit 0 with no digits; a count
            // in unit 0 ignores digits (500 with 3); larger units default to 2 digits (1536 is 1.5
            // in unit 1); 943718.4, exactly 0.9 × 1048576, stays in unit 1 while 943719 moves to
            // unit 2 as about 0.9; 2^51 stays in the last unit 4 as 2048.
            Assert.Equal(Size(921.6, -1, 0), ExtensionMethods.ToSizeDescription(921.6));
            Assert.Equal(Size(500, -1, 0), ExtensionMethods.ToSizeDescription(500, 3));
            Assert.Equal(Size(1.5, 2, 1), ExtensionMethods.ToSizeDescription(1536));
            Assert.Equal(Size(1.5, 1, 1), ExtensionMethods.ToSizeDescription(1536L, 1));
            Assert.Equal(Size(943718.4 / 1024, 3, 1), ExtensionMethods.ToSizeDescription(943718.4, 3));
            Assert.Equal(Size(943719 / 1048576.0, 3, 2), ExtensionMethods.ToSizeDescription(943719, 3));
            Assert.Equal(Size(3, 2, 3), ExtensionMethods.ToSizeDescription(3UL << 30));
            Assert.Equal(Size(2048, 0, 4), ExtensionMethods.ToSizeDescription(2UL << 50, 0));
            Assert.Equal(Size(1, 2, 3), ExtensionMethods.ToSizeDescription((long)1 << 30));
        }

        [Fact]
        public void DisplayStringListsTheSetFlags()
        {
            // join puts the separator string between the flag strings, listed in order of flag
            // value.
            Func<int[], string> join = ids => string.Join(StringTable.GetString(11618), ids.Select(StringTable.GetString));
            // A zero value of either enum gives the None text; Ignore and Always have texts of
            // their own, while other values list each set flag.
            Assert.Equal(StringTable.GetString(11580), FileVerificationLevel.None.ToDisplayString());
            Assert.Equal(join(new[] { 11592, 11610 }), (FileVerificationLevel.Version | FileVerificationLevel.Size).ToDisplayString());
            Assert.Equal(join(new[] { 11592, 11600, 11610 }), (FileVerificationLevel.Version | FileVerificationLevel.Hash | FileVerificationLevel.Size).ToDisplayString());
            Assert.Equal(StringTable.GetString(11580), ((UpdateMethod)0).ToDisplayString());
            Assert.Equal(StringTable.GetString(11624), UpdateMethod.Ignore.ToDisplayString());
            Assert.Equal(StringTable.GetString(11632), UpdateMethod.Always.ToDisplayString());
            Assert.Equal(join(new[] { 11644, 11674 }), (UpdateMethod.SkipIfExists | UpdateMethod.VersionCompare).ToDisplayString());
            Assert.Equal(join(new[] { 11658 }), UpdateMethod.SkipIfNotExist.ToDisplayString());
        }

        [Fact]
        public void ToolkitHandlesPathsHashesVersionsAndFlags()
        {
            var dir = TestFiles.NewDirectory();
            var file = Path.Combine(dir, "sub", "a b+c.txt");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, "abc");

            // The base is given with forward slashes and the result uses them too; the space and
            // plus in the name stay as they are, and MakeAbsolutePath turns the result back into
            // the original path.
            var relative = Toolkit.MakeRelativePath(file, dir.Replace('\\', '/'));
            Assert.Equal("sub/a b+c.txt", relative);
            Assert.Equal(file, Toolkit.MakeAbsolutePath(relative, dir));
            // Upper-case hex of the MD5 digest of the three bytes abc.
            Assert.Equal("900150983CD24FB0D6963F7D28E17F72", Toolkit.GetFileHash(file));
            Assert.Equal(new Version(1, 0, 0, 0), Toolkit.GetFileVersion(typeof(WUpdater).Assembly.Location));
            Assert.Throws<FileNotFoundException>(() => Toolkit.GetFileVersion(Path.Combine(dir, "missing.exe")));
            // HasMethod is true only when every flag of the second value is set in the first;
            // unlike Enum.HasFlag, a zero second value gives false.
            Assert.True(Toolkit.HasMethod(UpdateMethod.Ignore, UpdateMethod.SkipIfNotExist));
            Assert.False(Toolkit.HasMethod(UpdateMethod.Ignore, UpdateMethod.Always));
            Assert.True(Toolkit.HasMethod(FileVerificationLevel.Hash | FileVerificationLevel.Size, FileVerificationLevel.Size));
            Assert.False(Toolkit.HasMethod(FileVerificationLevel.Hash, FileVerificationLevel.None));
        }

        [Fact]
        public void ForEachRunsTheActionOnEachItemAndRejectsNull()
        {
            var seen = new List<int>();
            // Items are visited in source order; a null source or a null action throws
            // ArgumentNullException.
            ExtensionMethods.ForEach(new[] { 3, 1, 2 }, seen.Add);
            Assert.Equal(new[] { 3, 1, 2 }, seen);
            Assert.Throws<ArgumentNullException>(() => ExtensionMethods.ForEach<int>(null, seen.Add));
            Assert.Throws<ArgumentNullException>(() => ExtensionMethods.ForEach(seen, null));
        }

        [Fact]
        public void TraceListenersWriteTheLogAndTheConsole()
        {
            var log = Path.Combine(TestFiles.NewDirectory(), "trace.log");
            var listener = new LogerTraceListener(log);
            Exception thrown;
            try { throw new InvalidOperationException("three"); } catch (Exception ex) { thrown = ex; }
            listener.Write("one");
            listener.WriteLine((object)"two", "cat");
            listener.WriteLine(thrown);
            // Each write starts with a line beginning with the time prefix; WriteLine with a
            // category adds a category line before the text, and an exception gives its message
            // and then a stack-trace line naming this test method.
            var lines = File.ReadAllLines(log);
            Assert.All(new[] { 0, 2, 5 }, i => Assert.StartsWith("时间: ", lines[i]));
            Assert.Equal(new[] { "one", "分类: cat", "two", "three" }, new[] { lines[1], lines[3], lines[4], lines[6] });
            Assert.Contains(nameof(TraceListenersWriteTheLogAndTheConsole), lines[7]);

            var context = WUpdater.Instance.Context;
            // Enabling the console logger twice adds only one listener, and disabling removes it,
            // so the shared Trace.Listeners returns to its earlier count.
            var before = Trace.Listeners.Count;
            context.EnableConsoleLogger(true);
            context.EnableConsoleLogger(true);
            Assert.Equal(before + 1, Trace.Listeners.Count);
            context.EnableConsoleLogger(false);
            Assert.Equal(before, Trace.Listeners.Count);
        }
    }
}
