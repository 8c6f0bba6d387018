/*
 * Holds one named string parameter with its current value, default, description and module name,
 * and the constructor starts the value from the default.
 */
using System;

namespace HeadSets
{
    #region struct StrParamInfo [ 文字列パラメータ情報構造体 ]
    public struct StrParamInfo
    {
        /// <summary> キー文字列 </summary>
        public string Key { get; }
        /// <summary> パラメータの値 </summary>
        public string Value { get; set; }
        /// <summary> 初期値 </summary>
        public string DefaultValue { get; }
        /// <summary> 説明文 </summary>
        public string Description { get; }
        /// <summary> モジュール名 </summary>
        public string ModuleName { get; }

        public StrParamInfo( string key, string defaultValue, string description, string moduleName ) {
            this.Key          = key;
            // Value has a public setter, but each struct copy is separate, so assigning it on a
            // copy leaves the stored parameter unchanged.
            this.Value        = defaultValue;
            this.DefaultValue = defaultValue;
            this.Description  = description;
            this.ModuleName     = moduleName;
        }

        public override bool Equals( object obj ) => base.Equals( obj );
        /// <summary>
        /// The operators box both sides and defer to Equals, which compares every field, including
        /// Value.
        /// </summary>
        public static bool operator ==( StrParamInfo left, StrParamInfo right ) => object.Equals( left, right );
        public static bool operator !=( StrParamInfo left, StrParamInfo right ) => !object.Equals( left, right );
        public override int GetHashCode() => base.GetHashCode();
    }
    #endregion
}
