/*
 * Holds one configuration-file line split into key, value, description and the whitespace between
 * them, so a line can be edited and written back with its spacing intact. Lines the pattern does
 * not match keep an empty Key and are written back unchanged from Line.
 */
namespace HeadSets
{
    using System.Text.RegularExpressions;

    internal class LineInfo
    {
        private static readonly Regex lineRegex =
            new Regex(LinePattern);

        /// <summary>
        /// Key and value are each a single run of non-space characters, and everything after the
        /// value's trailing whitespace is the description. For example, "Port  80  listen port"
        /// gives Key "Port", Value "80" and Description "listen port". A value with spaces would be
        /// split at the first space. An empty line or a one-token line does not match.
        /// </summary>
        private const string LinePattern = @"^(?<Key>\S+)(?<KeySep>\s+)(?<Value>\S+)(?<ValueSep>\s*)(?<Description>.*)$";

        private const string KeyGroupName = "Key";
        private const string KeySepGroupName = "KeySep";
        private const string ValueGroupName = "Value";
        private const string ValueSepGroupName = "ValueSep";
        private const string DescriptionGroupName = "Description";

        private const string DefaultSep = "    ";

        public string Line { get; set; }

        public string Key { get; set; }

        public string KeySep { get; set; }

        public string Value { get; set; }

        public string ValueSep { get; set; }

        public string Description { get; set; }

        public LineInfo()
        {
        }

        /// <summary>
        /// Builds a new entry with four-space separators and an empty value. Line stays null
        /// because ToString uses the parts whenever Key is set.
        /// </summary>
        public LineInfo(string key)
        {
            this.Key = key;
            this.KeySep = DefaultSep;
            this.Value = string.Empty;
            this.ValueSep = DefaultSep;
        }

        public override string ToString()
        {
            string line;

            if (string.IsNullOrEmpty(this.Key))
            {
                // Unparsed lines are reproduced from the exact text they were read from.
                line = this.Line;
            }
            else
            {
                // A line read without a description gets a separator before a description added
                // later, as a new entry does.
                string valueSep = string.IsNullOrEmpty(this.ValueSep) && !string.IsNullOrEmpty(this.Description)
                    ? DefaultSep
                    : this.ValueSep;
                line = this.Key + this.KeySep + this.Value + valueSep + this.Description;
            }

            return line;
        }

        public static LineInfo Parse(string line)
        {
            LineInfo info = new LineInfo { Line = line };

            if (lineRegex.IsMatch(line))
            {
                GroupCollection groups = lineRegex.Match(line).Groups;

                info.Key = groups[KeyGroupName].Value;
                info.KeySep = groups[KeySepGroupName].Value;
                info.Value = groups[ValueGroupName].Value;
                info.ValueSep = groups[ValueSepGroupName].Value;
                info.Description = groups[DescriptionGroupName].Value;
            }
            else
            {
                info.Key = string.Empty;
                info.KeySep = string.Empty;
                info.Value = string.Empty;
                info.ValueSep = string.Empty;
                info.Description = string.Empty;
            }

            return info;
        }
    }
}
