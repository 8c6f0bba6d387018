/*
 * Each test writes HeadSetConfig.txt and reads it into HeadSetConfig's static lines through
 * ReadFile. It then loads descriptors by ref and often writes the file back, checking both the
 * loaded values and the exact lines written. xUnit builds a new instance for each test, so the
 * list and port fields start from their defaults every time, even though Load replaces them.
 */
namespace HeadSets.Tests
{
    using System.Collections.Generic;
    using System.IO;
    using Xunit;

    /// <summary>
    /// HeadSetConfig keeps its lines in static state and uses HeadSetConfig.txt in the current folder.
    /// </summary>
    [Collection(FileCollection.Name)]
    public class HeadSetConfigTests
    {
        private const string ConfigFile = "HeadSetConfig.txt";

        /// <summary>
        /// Static and shared by every list descriptor. DescriptorEquality shows that EnumParamInfo
        /// equality compares this dictionary by reference, so a copy with the same items is not
        /// equal.
        /// </summary>
        private static readonly Dictionary<int, string> DefaultItems = new Dictionary<int, string> { [1] = "x", [2] = "y", [3] = "z" };

        private EnumParamInfo list = new EnumParamInfo("List", 3, "count", "Item{0}", DefaultItems, "m");

        private ValParamInfo<int> port = new ValParamInfo<int>("Port", 1, "local port", "m");

        [Fact]
        public void ReadLoadWrite()
        {
            var name = new StrParamInfo("Name", "Bob", "user name", "m");
            var host = new StrParamInfo("Host", "localhost", "host name", "m");

            // The comment line and "not a setting" are written back unchanged. A known key takes
            // its value from the second word, and its description is rewritten from the
            // descriptor, so "the user" becomes "user name".
            ReadFile("# comment", "Name Alice the user", "not a setting", "Port 8080 port", "List 2 count", "Item1 a", "Item2 b");
            HeadSetConfig.Load(ref name);
            HeadSetConfig.Load(ref this.port);
            HeadSetConfig.Load(ref this.list);
            HeadSetConfig.Load(ref host);
            HeadSetConfig.Write("m");

            Assert.Equal("Alice", name.Value);
            Assert.Equal(8080, this.port.Value);
            Assert.Equal(2, this.list.CountValue);
            Assert.Equal(new Dictionary<int, string> { [1] = "a", [2] = "b" }, this.list.EnumValues);
            Assert.Equal("localhost", host.Value);
            // Host was missing from the file, so it is appended as key, value and description
            // separated by four spaces.
            Assert.Equal(
                new[]
                {
                    "# comment", "Name Alice user name", "not a setting", "Port 8080 local port", "List 2 count", "Item1 a", "Item2 b",
                    "Host    localhost    host name",
                },
                File.ReadAllLines(ConfigFile));
        }

        [Fact]
        public void LoadFallsBackToDefaults()
        {
            // With no file, Read leaves no lines, so Load falls back to the defaults.
            File.Delete(ConfigFile);
            HeadSetConfig.Read("m");
            HeadSetConfig.Load(ref this.list);
            Assert.Equal(DefaultItems, this.list.EnumValues);

            // "abc" does not parse as an int, so Port keeps 1. The items have no values, so the
            // list falls back to its three defaults.
            ReadFile("Port abc", "List 2 count", "Item1", "Item2");
            HeadSetConfig.Load(ref this.port);
            HeadSetConfig.Load(ref this.list);
            HeadSetConfig.Write("m");

            Assert.Equal(1, this.port.Value);
            Assert.Equal(3, this.list.CountValue);
            Assert.Equal(DefaultItems, this.list.EnumValues);
            // Lines that were parsed are rewritten in place, such as "List 3 count". The three
            // default items are appended with an empty description after the trailing separator,
            // while the old bare Item1 and Item2 lines stay.
            Assert.Equal(
                new[] { "Port 1    local port", "List 3 count", "Item1", "Item2", "Item1    x    ", "Item2    y    ", "Item3    z    " },
                File.ReadAllLines(ConfigFile));
        }

        [Fact]
        public void DefaultListKeepsItsCountAfterALoadFromTheFile()
        {
            // The first load takes count 2 from the file.
            ReadFile("List 2 count", "Item1 a", "Item2 b");
            HeadSetConfig.Load(ref this.list);
            Assert.Equal(2, this.list.CountValue);

            // A zero count makes Load fall back to the defaults. After the round trip the count is
            // 3 again, so the earlier load of 2 items did not change the defaults.
            ReadFile("List 0 count");
            HeadSetConfig.Load(ref this.list);
            HeadSetConfig.Write("m");
            HeadSetConfig.Read("m");
            HeadSetConfig.Load(ref this.list);

            Assert.Equal(3, this.list.CountValue);
            Assert.Equal(DefaultItems, this.list.EnumValues);
        }

        [Fact]
        public void ValueWithoutDescriptionKeepsItsValue()
        {
            // A line with a value but no description must survive Write and a second Read.
            ReadFile("Port 8080");
            HeadSetConfig.Load(ref this.port);
            HeadSetConfig.Write("m");
            HeadSetConfig.Read("m");
            HeadSetConfig.Load(ref this.port);

            Assert.Equal(8080, this.port.Value);
        }

        [Fact]
        public void DescriptorEquality()
        {
            var items = new Dictionary<int, string> { [1] = "x" };

            // String and value descriptors compare by their fields, so only the value differs
            // here.
            Assert.True(new StrParamInfo("Key", "a", "d", "m") == new StrParamInfo("Key", "a", "d", "m"));
            Assert.True(new StrParamInfo("Key", "a", "d", "m") != new StrParamInfo("Key", "b", "d", "m"));
            Assert.True(new ValParamInfo<int>("Port", 1, "d", "m") == new ValParamInfo<int>("Port", 1, "d", "m"));
            Assert.True(new ValParamInfo<int>("Port", 1, "d", "m") != new ValParamInfo<int>("Port", 2, "d", "m"));
            Assert.True(new EnumParamInfo("List", 1, "d", "I{0}", items, "m") == new EnumParamInfo("List", 1, "d", "I{0}", items, "m"));
            Assert.True(
                new EnumParamInfo("List", 1, "d", "I{0}", items, "m")
                != new EnumParamInfo("List", 1, "d", "I{0}", new Dictionary<int, string>(items), "m"));
        }

        /// <summary>
        /// Every write of the file is followed by Read, so the static lines always match the file
        /// on disk.
        /// </summary>
        private static void ReadFile(params string[] lines)
        {
            File.WriteAllLines(ConfigFile, lines);
            HeadSetConfig.Read("m");
        }
    }
}
