/*
 * Wraps an array of GuidSet so it travels to and from Oracle as one collection at index 0. A
 * private flag, set only by Null, marks the list that stands for database NULL.
 */
namespace Prirenor.Cloud.Catalog.Server.Store.Oracle.UDTtypes
{
    using System;
    using global::Oracle.DataAccess.Client;
    using global::Oracle.DataAccess.Types;

    public class GuidSetList : INullable, IOracleCustomType
    {
        /// <summary>
        /// Never set on lists made with new.
        /// </summary>
        private bool objectIsNull;

        [OracleArrayMapping()]
        public GuidSet[] GuidSetArray;

        public bool IsNull
        {
            get { return this.objectIsNull; }
        }

        public static GuidSetList Null
        {
            get
            {
                GuidSetList guidSetList = new GuidSetList();
                guidSetList.objectIsNull = true;
                return guidSetList;
            }
        }

        #region IOracleCustomType Members

        public void FromCustomObject(OracleConnection con, IntPtr pUdt)
        {
            // Each element writes its GUIDOBJECT only if its string is non-empty.
            OracleUdt.SetValue(con, pUdt, 0, this.GuidSetArray);
        }

        public void ToCustomObject(OracleConnection con, IntPtr pUdt)
        {
            // Replaces the held array, and relies on GuidSetListFactory.CreateArray for the
            // element type.
            this.GuidSetArray = (GuidSet[])OracleUdt.GetValue(con, pUdt, 0);
        }

        #endregion
    }
}
