/*
 * Carries one identifier string in and out of an Oracle object with the single attribute
 * GUIDOBJECT. Writing skips the attribute when the string is null or empty. Reading fills the
 * property back, and the `as` cast turns any non-string value into null. GuidSetList groups
 * instances into a collection.
 */
namespace Prirenor.Cloud.Catalog.Server.Store.Oracle.UDTtypes
{
    using System;
    using global::Oracle.DataAccess.Client;
    using global::Oracle.DataAccess.Types;

    public class GuidSet : INullable, IOracleCustomType
    {
        #region Fields
        /// <summary>
        /// True only on the instance returned by Null.
        /// </summary>
        private bool _objectIsNull;
        #endregion

        #region Properties
        [OracleObjectMapping("GUIDOBJECT")]
        public string GuidObject { get; set; }

        public static GuidSet Null
        {
            get
            {
                GuidSet obj = new GuidSet();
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
            // A value of "" is treated like null and is not written, so GUIDOBJECT stays unset.
            if (!string.IsNullOrEmpty(this.GuidObject))
            {
                OracleUdt.SetValue(con, pUdt, "GUIDOBJECT", this.GuidObject);
            }
        }

        public void ToCustomObject(OracleConnection con, IntPtr pUdt)
        {
            // The property is replaced even if the attribute comes back empty.
            this.GuidObject = OracleUdt.GetValue(con, pUdt, "GUIDOBJECT") as string;
        }
        #endregion
    }
}
