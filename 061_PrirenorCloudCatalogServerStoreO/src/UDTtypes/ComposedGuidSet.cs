/*
 * Carries a parent and a child identifier string between .NET and an Oracle object with the
 * attributes GUIDPARENT and GUIDCHILD. Writing skips any attribute whose string is null or empty.
 * Reading fills both properties back from the driver's object. ComposedGuidSetFactory creates
 * instances, and ComposedGuidSetList groups them into a collection.
 */
namespace Prirenor.Cloud.Catalog.Server.Store.Oracle.UDTtypes
{
    using System;
    using global::Oracle.DataAccess.Client;
    using global::Oracle.DataAccess.Types;

    public class ComposedGuidSet : INullable, IOracleCustomType
    {
        #region Fields
        /// <summary>
        /// True only on an instance obtained from Null; every other instance reports not null.
        /// </summary>
        private bool _objectIsNull;
        #endregion

        #region Properties
        [OracleObjectMapping("GUIDPARENT")]
        public string GuidParent { get; set; }

        [OracleObjectMapping("GUIDCHILD")]
        public string GuidChild { get; set; }

        public static ComposedGuidSet Null
        {
            get
            {
                ComposedGuidSet obj = new ComposedGuidSet();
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
            // An empty string counts as missing. With GuidParent "" and GuidChild "b", only
            // GUIDCHILD is written, and GUIDPARENT stays unset in the Oracle object.
            if (!string.IsNullOrEmpty(GuidParent))
            {
                OracleUdt.SetValue(con, pUdt, "GUIDPARENT", GuidParent);
            }

            if (!string.IsNullOrEmpty(GuidChild))
            {
                OracleUdt.SetValue(con, pUdt, "GUIDCHILD", GuidChild);
            }
        }

        public void ToCustomObject(OracleConnection con, IntPtr pUdt)
        {
            // A database NULL comes back as null.
            this.GuidParent = OracleUdt.GetValue(con, pUdt, "GUIDPARENT") as string;
            // The `as` cast yields null for any value that is not a string, so GuidChild never
            // throws here on a type mismatch.
            this.GuidChild = OracleUdt.GetValue(con, pUdt, "GUIDCHILD") as string;
        }
        #endregion
    }
}
