/*
 * Keeps an in-memory copy of the lines of HeadSetConfig.txt, opened relative to the current
 * directory, and serves typed parameter values from it. Read replaces the copy from disk, the Load
 * overloads look keys up in it and fill the passed parameter structs, and Write saves the copy
 * back. A lookup for a missing or empty key stores the default and its description, so calling
 * Read, then the loads, then Write produces a file that lists every loaded key. All of these take
 * one lock, because the list is shared static state.
 */
namespace HeadSets
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.IO;
    using System.Linq;

    public static partial class HeadSetConfig
    {
        /// <summary>
        /// Every line of the file in order, including lines that did not parse, so Write reproduces
        /// them.
        /// </summary>
        private static readonly List<LineInfo> paramLines = new List<LineInfo>();

        private static readonly object configLockObject = new object();

        private const string ConfigFileName = @"HeadSetConfig.txt";

        public static void Read(string moduleName)
        {
            lock (configLockObject)
            {
                // Cleared first, so a missing or unreadable file leaves an empty list, or only the
                // lines read before the failure. Later loads then fall back to defaults.
                paramLines.Clear();

                Stream stream = null;

                try
                {
                    stream = new FileStream(ConfigFileName, FileMode.Open);

                    using (StreamReader reader = new StreamReader(stream))
                    {
                        stream = null; // StreamReader扱いとなるので。

                        while (!reader.EndOfStream)
                        {
                            LineInfo info = LineInfo.Parse(reader.ReadLine());
                            paramLines.Add(info);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Errors are only traced; the caller gets no failure signal.
                    Logging.WriteTrace(moduleName, "ReadConfig: " + ex.Message);
                }
                finally
                {
                    if (stream != null)
                    {
                        stream.Dispose();
                    }
                }
            }
        }

        public static void Write(string moduleName)
        {
            lock (configLockObject)
            {
                Stream stream = null;

                try
                {
                    // FileMode.Create truncates an existing file, so afterwards the file holds
                    // exactly the lines in the list.
                    stream = new FileStream(ConfigFileName, FileMode.Create);

                    using (StreamWriter writer = new StreamWriter(stream))
                    {
                        stream = null; // StreamWriter扱いとなるので。

                        foreach (LineInfo info in paramLines)
                        {
                            writer.WriteLine(info.ToString());
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logging.WriteTrace(moduleName, "WriteConfig: " + ex.Message);
                }
                finally
                {
                    if (stream != null)
                    {
                        stream.Dispose();
                    }
                }
            }
        }

        // インスタンスメンバにすると、Load引数の受取り側でメンバ初期化が必要になるため、staticメソッドを使う。

        public static void Load(ref StrParamInfo paramInfo)
        {
            lock (configLockObject)
            {
                // A missing or empty entry yields the default, and the default is also stored in
                // the list.
                paramInfo.Value = GetStr(paramInfo.Key, paramInfo.DefaultValue, paramInfo.Description);
            }
        }

        public static void Load<T>(ref ValParamInfo<T> paramInfo) where T : struct
        {
            lock (configLockObject)
            {
                // ValParamInfo is a struct, so the ref parameter is what carries the new Value
                // back to the caller's variable.
                paramInfo.Value = GetVal<T>(paramInfo.Key, paramInfo.DefaultValue, paramInfo.Description, paramInfo.ModuleName);
            }
        }

        public static void Load(ref EnumParamInfo paramInfo)
        {
            lock (configLockObject)
            {
                // A missing or unconvertible count reads as 0 and is stored as "0" until
                // SetDefault overwrites it.
                int count = GetVal<int>(paramInfo.CountKey, 0, paramInfo.CountDescription, paramInfo.ModuleName);
                Dictionary<int, string> dict = null;

                if (count < 1)
                {
                    SetDefault(paramInfo, out count, out dict);
                }
                else
                {
                    dict = new Dictionary<int, string>();

                    // Indexes run from 1 to count. For example, count 3 with key 2 empty gives
                    // entries for 1 and 3, and CountValue stays 3.
                    for (int i = 1; i <= count; i++)
                    {
                        // With this empty default, a missing indexed key is added to the list with
                        // an empty value.
                        string value = GetStr(string.Format(CultureInfo.InvariantCulture, paramInfo.EnumKeyFormat, i), string.Empty, string.Empty);

                        if (!string.IsNullOrEmpty(value))
                        {
                            dict[i] = value;
                        }
                    }

                    // Falls back to the defaults when the count was positive but no indexed key
                    // held a value.
                    if (dict.Count == 0)
                    {
                        SetDefault(paramInfo, out count, out dict);
                    }
                }

                paramInfo.CountValue = count;
                paramInfo.EnumValues = dict;
            }
        }

        private static string GetStr(string key, string defaultValue, string description)
        {
            LineInfo info = FindOrDefault(key);

            // A missing key and an empty value both get the default.
            if (string.IsNullOrEmpty(info.Value))
            {
                info.Value = defaultValue;
            }

            // The description always comes from the current caller and replaces whatever the file
            // had.
            info.Description = description;

            return info.Value;
        }

        /// <summary>
        /// Looks up a key like GetStr and converts its value to T with the invariant culture. An
        /// empty value, or one that does not convert, is replaced by the default and stored, so
        /// the next Write persists it. A value that does not convert is traced.
        /// </summary>
        private static T GetVal<T>(string key, T defaultValue, string description, string moduleName) where T : struct
        {
            LineInfo info = FindOrDefault(key);
            TypeConverter converter = TypeDescriptor.GetConverter(typeof(T));

            info.Description = description;

            if (!string.IsNullOrEmpty(info.Value))
            {
                try
                {
                    return (T)converter.ConvertFromInvariantString(info.Value);
                }
                catch (Exception ex)
                {
                    Logging.WriteTrace(moduleName, "GetVal: " + key + ": " + ex.Message);
                }
            }

            // Reached both for an empty value and after a failed conversion. For example, for int
            // with stored "x" and default 5, the entry becomes "5".
            info.Value = converter.ConvertToInvariantString(defaultValue);

            return defaultValue;
        }

        /// <summary>
        /// Writes the default count and each default indexed value into the list, so the next Write
        /// stores them. Value lines get an empty description.
        /// </summary>
        private static void SetDefault(EnumParamInfo paramInfo, out int count, out Dictionary<int, string> values)
        {
            count = paramInfo.DefaultCountValue;
            values = paramInfo.DefaultEnumValues;

            LineInfo info = FindOrDefault(paramInfo.CountKey);

            info.Value = count.ToString(CultureInfo.InvariantCulture);
            info.Description = paramInfo.CountDescription;

            foreach (var pair in paramInfo.DefaultEnumValues)
            {
                string key = string.Format(CultureInfo.InvariantCulture, paramInfo.EnumKeyFormat, pair.Key);

                LineInfo valueInfo = FindOrDefault(key);
                valueInfo.Key = key;
                valueInfo.Value = pair.Value;
                valueInfo.Description = string.Empty;
            }
        }

        private static LineInfo FindOrDefault(string key)
        {
            // Uses an ordinal, case-sensitive match. With duplicate keys the last line wins and
            // earlier ones are left untouched. Unparsed lines have an empty key, so they never
            // match a real key.
            LineInfo info =
                (from i in paramLines
                    where string.Equals(i.Key, key)
                    select i).LastOrDefault();

            if (info == null)
            {
                // Appended at the end, so Write places new keys after the file's existing lines.
                info = new LineInfo(key);
                paramLines.Add(info);
            }

            return info;
        }
    }
}
