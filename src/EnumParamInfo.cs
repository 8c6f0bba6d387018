/*
 * Describes a parameter made of a count plus indexed string values, pairing each current value
 * with its default and a module name. The constructor starts the current count and values from the
 * defaults. After that, only code in the same assembly can change them, through the internal
 * setters.
 */
using System;
using System.Collections.Generic;

namespace HeadSets
{
    #region struct EnumParamInfo [ 列挙型パラメータ情報構造体 ]
    public struct EnumParamInfo
    {
        /// <summary> Indexの数を示す文字列 </summary>
        public string CountKey { get; }
        /// <summary> Indexの数 </summary>
        public int CountValue { get; internal set; }
        /// <summary> Indexの初期値 </summary>
        public int DefaultCountValue { get; }
        /// <summary> Indexの説明文 </summary>
        public string CountDescription { get; }
        /// <summary> Keyの文字列フォーマット </summary>
        public string EnumKeyFormat { get; }
        /// <summary> パラメータの値 </summary>
        public Dictionary<int, string> EnumValues { get; internal set; }
        /// <summary> 初期値 </summary>
        public Dictionary<int, string> DefaultEnumValues { get; }
        /// <summary> モジュール名 </summary>
        public string ModuleName { get; }

        public EnumParamInfo(
            string countKey, int defaultCountValue, string countDescription,
            string enumKeyFormat, Dictionary<int, string> defaultEnumValues, string moduleName) {
            this.CountKey          = countKey;
            // Current and default count start equal, so a default of 3 gives CountValue 3 and
            // DefaultCountValue 3.
            this.CountValue        = defaultCountValue;
            this.DefaultCountValue = defaultCountValue;
            this.CountDescription  = countDescription;
            this.EnumKeyFormat     = enumKeyFormat;
            // Both properties refer to the same dictionary object, so edits to its entries show
            // through both until EnumValues is given a new dictionary.
            this.EnumValues        = defaultEnumValues;
            this.DefaultEnumValues = defaultEnumValues;
            this.ModuleName        = moduleName;
        }
        #region Override
        /// <summary>
        /// Compares field by field as a value type, and the dictionaries are matched by reference,
        /// not content.
        /// </summary>
        public override bool Equals( object obj ) => base.Equals( obj );
        public static bool operator ==( EnumParamInfo left, EnumParamInfo right ) => object.Equals( left, right );
        public static bool operator !=( EnumParamInfo left, EnumParamInfo right ) => !object.Equals( left, right );
        public override int GetHashCode() => base.GetHashCode();
        #endregion
    }
    #endregion
}
