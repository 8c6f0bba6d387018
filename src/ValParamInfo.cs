/*
 * Describes one typed configuration value for HeadSetConfig.Load: the key, default, description
 * and the module name used in its traces. Load replaces Value.
 */
namespace HeadSets
{
    public struct ValParamInfo<T> where T : struct
    {
        public string Key { get; }

        public T Value { get; set; }

        public T DefaultValue { get; }

        public string Description { get; }

        public string ModuleName { get; }

        public ValParamInfo(string key, T defaultValue, string description, string moduleName)
        {
            this.Key = key;
            // Value starts as the default, so an instance that is never loaded still reads the
            // default.
            this.Value = defaultValue;
            this.DefaultValue = defaultValue;
            this.Description = description;
            this.ModuleName = moduleName;
        }

        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }

        public static bool operator ==(ValParamInfo<T> left, ValParamInfo<T> right)
        {
            // Boxes both sides and compares through ValueType.Equals, which compares every field,
            // including Value.
            return object.Equals(left, right);
        }

        public static bool operator !=(ValParamInfo<T> left, ValParamInfo<T> right)
        {
            return !object.Equals(left, right);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
