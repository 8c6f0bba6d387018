/*
 * Groups every test class that touches HeadSet.log, HeadSetConfig.txt or their static settings
 * into one xUnit collection, so they never run in parallel. LoggingTests checks three things: that
 * lines are written only while DoWriteLog is on, the line format, and that a failed write turns
 * logging off.
 */
namespace HeadSets.Tests
{
    using System.IO;
    using Xunit;

    /// <summary>
    /// The tests that use the static state and the fixed files of Logging and HeadSetConfig run one
    /// at a time.
    /// </summary>
    [CollectionDefinition(FileCollection.Name)]
    public class FileCollection
    {
        /// <summary>
        /// The shared name used by each class's Collection attribute.
        /// </summary>
        public const string Name = "Files";
    }

    [Collection(FileCollection.Name)]
    public class LoggingTests
    {
        private const string LogFile = "HeadSet.log";

        [Fact]
        public void WritesLinesOnlyWhenOn()
        {
            // Relies on DoWriteLog being off, which every test here leaves it on exit.
            File.Delete(LogFile);
            Logging.WriteTrace("mod", "off");
            Assert.False(File.Exists(LogFile));

            Logging.DoWriteLog = true;
            Logging.WriteTrace("mod", "hello");
            Logging.WriteError("mod", 7, "failed");
            Logging.DoWriteLog = false;

            string[] lines = File.ReadAllLines(LogFile);
            Assert.Equal(2, lines.Length);
            // Lines begin with a bracketed timestamp to the millisecond. Error lines add the code
            // zero-padded to four digits, so 7 becomes 0007.
            Assert.Matches(@"^\[\d{4}/\d{2}/\d{2} \d{2}:\d{2}:\d{2}\.\d{3}\] mod: hello$", lines[0]);
            Assert.Matches(@"^\[\d{4}/\d{2}/\d{2} \d{2}:\d{2}:\d{2}\.\d{3}\] 0007 mod: failed$", lines[1]);
        }

        [Fact]
        public void FailedWriteTurnsLoggingOff()
        {
            File.Delete(LogFile);
            // A folder with the log file's name makes the write fail. The finally block then turns
            // logging off and removes the folder, so later tests can create the file.
            Directory.CreateDirectory(LogFile);

            try
            {
                Logging.DoWriteLog = true;
                Logging.WriteTrace("mod", "hello");
                Assert.False(Logging.DoWriteLog);
            }
            finally
            {
                Logging.DoWriteLog = false;
                Directory.Delete(LogFile);
            }
        }
    }
}
