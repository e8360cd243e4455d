/*
 * Tests the utility classes: logging through the shipped configuration and through a SharedLogger
 * with an in-memory target, size-based archiving in the file target, the file and XML helpers,
 * password encoding and unique ids. Most tests put a fresh UIDGenerator id into paths or log text,
 * so each run uses its own folders and can find its own lines.
 */
using System;
using System.IO;
using System.Xml;
using com.ixteRio.utils;
using com.ixteRio.utils.logging;
using com.ixteRio.utils.logging.targets;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace com.ixteRio.tests
{
    public class UtilsTests
    {
        [Fact]
        public void LogManagerWritesThroughTheShippedConfiguration()
        {
            // Curiosity.exe.nlog is copied beside the tests and read from the working folder.
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
            // The unique marker separates this run's line from anything earlier runs left in
            // Curiosity.log.
            string marker = "marker " + UIDGenerator.getUid();
            Logger log = LogManager.GetLogger("UtilsTests");
            log.Debug("debug " + marker);
            log.Info(marker);
            string text = File.ReadAllText("Curiosity.log");
            Assert.Contains("[Info] com.ixteRio.tests.UtilsTests.LogManagerWritesThroughTheShippedConfiguration: " + marker, text);
            // The shipped configuration passes Info but not Debug, so the debug line must be
            // absent.
            Assert.DoesNotContain("debug " + marker, text);
            Assert.False(log.DebugIsEnabled());
        }

        [Fact]
        public void SharedLoggerFiltersByLevelAndSkipsUnknownTargets()
        {
            var written = new System.Collections.Generic.List<string>();
            var target = new ListTarget(written);
            // "missing" names no target in the dictionary given to setTargets, and logging must
            // still reach "list".
            var logger = new SharedLogger { name = "x", appendTo = "list,missing", minlevel = LogLevels.Warn };
            logger.setTargets(new System.Collections.Generic.Dictionary<string, ITarget> { { "list", target } });
            logger.log(new LogMessage("kept", LogLevels.Error, "C", "m", 1));
            logger.log(new LogMessage("dropped", LogLevels.Info, "C", "m", 1));
            // Only the Error message passes the Warn minimum. The layout fills in the level,
            // class, method and line from the LogMessage to produce this text.
            Assert.Equal(new[] { "Error C.m:1 kept" }, written);
            // An unknown target type makes the factory throw.
            Assert.Throws<Exception>(() => TargetFactory.createTarget(new TargetInfo { name = "n", type = "smoke" }));
        }

        /// <summary>
        /// Adds each written line to the caller's list. Its layout uses the level, call-site class,
        /// method, line and message tokens.
        /// </summary>
        class ListTarget : ITarget
        {
            System.Collections.Generic.List<string> lines;
            public ListTarget(System.Collections.Generic.List<string> lines) { this.lines = lines; }
            public void writeln(string aMsg) { lines.Add(aMsg); }
            public string layout { get { return "${level} ${callsite:ClassName=True}.${callsite:MethodName=True}:${callsite:LineNumber=True} ${message}"; } }
        }

        [Fact]
        public void FileTargetArchivesOnceTheSizeIsReached()
        {
            string dir = Path.Combine(Path.GetTempPath(), UIDGenerator.getUid());
            Directory.CreateDirectory(dir);
            string file = Path.Combine(dir, "t.log");
            // The type name " File ", padded with spaces, still selects the file target, with a
            // 10-byte limit.
            var target = TargetFactory.createTarget(new TargetInfo { name = "f", type = " File ", FileName = file, ArchiveAboveSize = 10 });
            target.writeln("12345");
            Assert.True(File.Exists(file));
            // The second write takes the content past 10 bytes, so the file is emptied and both
            // lines move to the archive under the application root.
            target.writeln("67890");
            Assert.Equal("", File.ReadAllText(file));
            string archived = ApplicationInfo.rootDir + "archivedLogs/t.log_1";
            Assert.Equal("12345\n67890\n", File.ReadAllText(archived).Replace("\r", ""));
            File.Delete(archived);
        }

        [Fact]
        public void FileUtilitiesWritesAndReadsBack()
        {
            FileUtilities utils = FileUtilities.getInstance();
            // The "sub" folder does not exist yet, so writeToFile must create it.
            string path = Path.Combine(Path.GetTempPath(), UIDGenerator.getUid(), "sub", "f.bin");
            Assert.NotNull(utils.writeToFile(new byte[] { 104, 105 }, path, true));
            Assert.Equal("hi", utils.readFile(new FileInfo(path)));
            Assert.Equal(new byte[] { 104, 105 }, utils.readStreamAsBytes(utils.getStream(new FileInfo(path))));
            // A missing file gives null.
            Assert.Null(utils.getStream(new FileInfo(path + ".none")));
            string streamed = Path.Combine(Path.GetTempPath(), UIDGenerator.getUid(), "sub", "s.txt");
            Assert.NotNull(utils.writeToFile(new MemoryStream(new byte[] { 104, 105 }), streamed, true));
            Assert.Equal("hi", File.ReadAllText(streamed));
            // Writing to a directory path returns null.
            Assert.Null(utils.writeToFile(new MemoryStream(new byte[] { 104, 105 }), Path.GetTempPath(), true));
        }

        public class Bean { public string name; public int count; }

        [Fact]
        public void XmlUtilitiesRoundTripsAndReadsValues()
        {
            XmlUtilities xml = XmlUtilities.getInstance();
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("root");
            doc.AppendChild(root);
            // serialize appends the bean as a child of root, which is why the test reads it back
            // through FirstChild. The "<" checks escaping.
            xml.serialize(new Bean { name = "a<b", count = 3 }, ref root);
            Bean back = (Bean)xml.deserialize((XmlElement)root.FirstChild, typeof(Bean));
            Assert.Equal("a<b", back.name);
            Assert.Equal(3, back.count);
            // Name and value are padded, so reading "<v>" back under "child" shows both are
            // trimmed.
            xml.setValue(root, " child ", " <v> ");
            Assert.Equal("<v>", xml.getValue(root, "child"));
            Assert.Equal("", xml.getValue(root, "missing"));
            root.SetAttribute("n", "x");
            // A non-numeric attribute reads as 0.
            Assert.Equal(0, xml.getIntAttribute(root, "n"));
            Assert.Equal("a<b", xml.decodeXML("a&lt;b"));
        }

        [Fact]
        public void PasswordsAndIds()
        {
            string encoded = PasswordEncoder.encode("secret");
            Assert.NotEqual("secret", encoded);
            Assert.Equal("secret", PasswordEncoder.decode(encoded));
            string a = UIDGenerator.getUid(), b = UIDGenerator.getUid();
            Assert.NotEqual(a, b);
        }
    }
}
