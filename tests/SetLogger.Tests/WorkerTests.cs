/*
 * Tests that drive Worker against temporary log4net config files, then read levels back with XPath
 * or capture console output. Each test writes Config to a new temp file, runs Worker with the path
 * first, and checks the root level, the File appender's Threshold and the App logger's level. They
 * also check the usage text, the missing-file message, and that bad input leaves the file's text
 * unchanged.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using Xunit;

namespace SetLogger.Tests
{
    public class WorkerTests
    {
        /// <summary>
        /// The last test compares file text with this string exactly, so any edit here changes what
        /// counts as "unchanged".
        /// </summary>
        const string Config =
            "<configuration><log4net>" +
            "<appender name=\"File\"><Threshold value=\"INFO\" /></appender>" +
            "<root><level value=\"INFO\" /></root>" +
            "<logger name=\"App\"><level value=\"INFO\" /></logger>" +
            "</log4net></configuration>";

        static string WriteConfig(string config = Config)
        {
            // Each call creates a new temp file, and no test deletes it.
            string path = Path.GetTempFileName();
            File.WriteAllText(path, config);
            return path;
        }

        static void Run(params string[] args)
        {
            // The same array goes to both the constructor and modify.
            new Worker(args).modify(args);
        }

        static string Level(string path, string xpath)
        {
            // XPathSelectElement returns null when nothing matches, so a wrong path throws here
            // rather than failing an assertion.
            return (string)XElement.Load(path).XPathSelectElement(xpath).Attribute("value");
        }

        static string Output(params string[] args)
        {
            // Console.Out is process-wide, so the finally block restores it even if Run throws.
            TextWriter original = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try
            {
                Run(args);
            }
            finally
            {
                Console.SetOut(original);
            }
            return output.ToString();
        }

        [Fact]
        public void NoArgumentsPrintsUsage()
        {
            string[] lines = Output().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);

            Assert.Equal(3, lines.Length);
            Assert.All(lines, line => Assert.StartsWith("Arguments: File", line));
        }

        [Fact]
        public void MissingFilePrintsFileDoesNotExist()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".config");

            Assert.Equal("File does not exist" + Environment.NewLine, Output(path, "DEBUG"));
        }

        [Fact]
        public void FileAndLevelSetsRootLevel()
        {
            string path = WriteConfig();

            Run(path, "DEBUG");

            Assert.Equal("DEBUG", Level(path, "//log4net/root/level"));

            // LEAVE as the root level keeps the DEBUG written by the first run.
            Run(path, "LEAVE");

            Assert.Equal("DEBUG", Level(path, "//log4net/root/level"));
        }

        [Fact]
        public void AppenderFormSetsThresholdAndLeavesRoot()
        {
            string path = WriteConfig();

            // Shape: path, root level, appender name, threshold; LEAVE for root must keep INFO.
            Run(path, "LEAVE", "File", "WARN");

            Assert.Equal("INFO", Level(path, "//log4net/root/level"));
            Assert.Equal("WARN", Level(path, "//appender/Threshold"));

            Run(path, "LEAVE", "File", "LEAVE");

            Assert.Equal("WARN", Level(path, "//appender/Threshold"));
        }

        [Theory]
        [InlineData("ERROR File WARN")]
        [InlineData("ERROR File WARN App DEBUG")]
        public void AppenderWithoutThresholdGetsOne(string rest)
        {
            // Removing the Threshold element makes Worker create one.
            string path = WriteConfig(Config.Replace("<Threshold value=\"INFO\" />", ""));

            // "ERROR File WARN" becomes [path, "ERROR", "File", "WARN"].
            Run(rest.Split(' ').Prepend(path).ToArray());

            Assert.Equal("WARN", Level(path, "//appender/Threshold"));
        }

        [Fact]
        public void LoggerFormSetsRootAndLoggerAndLeavesThreshold()
        {
            string path = WriteConfig();

            Run(path, "ERROR", "File", "LEAVE", "App", "DEBUG");

            Assert.Equal("ERROR", Level(path, "//log4net/root/level"));
            Assert.Equal("INFO", Level(path, "//appender/Threshold"));
            Assert.Equal("DEBUG", Level(path, "//logger/level"));
        }

        [Theory]
        [InlineData("ERROR Missing WARN")]
        [InlineData("ERROR Missing WARN App DEBUG")]
        [InlineData("ERROR File WARN Missing DEBUG")]
        [InlineData("ERROR File")]
        [InlineData("ERROR File WARN App")]
        [InlineData("ERROR File WARN App DEBUG EXTRA")]
        public void UnknownNameOrWrongCountLeavesFile(string rest)
        {
            string path = WriteConfig();

            Run(rest.Split(' ').Prepend(path).ToArray());

            // The cases cover an unknown appender or logger and arguments that don't form complete
            // name/level pairs.
            Assert.Equal(Config, File.ReadAllText(path));
        }
    }
}
