/*
 * Carries one string value to and from an Oracle object with the single attribute STRINGOBJECT.
 * Writing leaves the attribute unset when the string is null or empty. Reading copies it back, and
 * any non-string result becomes null. StringSetList bundles instances into a collection value.
 */
namespace Prirenor.Cloud.Catalog.Server.Store.Oracle.UDTtypes
{
    using System;
    using global::Oracle.DataAccess.Client;
    using global::Oracle.DataAccess.Types;

    public class StringSet : INullable, IOracleCustomType
    {
        #region Fields
        /// <summary>
        /// True only on the instance from Null.
        /// </summary>
        private bool _objectIsNull;
        #endregion

        #region Properties
        [OracleObjectMapping("STRINGOBJECT")]
        public string StringObject { get; set; }

        public static StringSet Null
        {
            get
            {
                StringSet obj = new StringSet();
                obj._objectIsNull = true;
                return obj;
            }
        }

        public bool IsNull
        {
            get
            {
                return this._objectIsNull;
            }
        }
        #endregion

        #region Custom methods
        public void FromCustomObject(OracleConnection con, IntPtr pUdt)
        {
            // For example, StringObject "" writes nothing, while "abc" writes STRINGOBJECT =
            // "abc".
            if (!string.IsNullOrEmpty(this.StringObject))
            {
                OracleUdt.SetValue(con, pUdt, "STRINGOBJECT", this.StringObject);
            }
        }

        public void ToCustomObject(OracleConnection con, IntPtr pUdt)
        {
            // Replaces the property even when the attribute holds no string.
            this.StringObject = OracleUdt.GetValue(con, pUdt, "STRINGOBJECT") as string;
        }
        #endregion
    }
}
