/*
 * Wraps an array of TagValue so it crosses to and from Oracle as one collection at index 0. A
 * private flag, set only through Null, marks the instance for database NULL.
 */
namespace Prirenor.Cloud.Catalog.Server.Store.Oracle.UDTtypes
{
    using System;
    using global::Oracle.DataAccess.Client;
    using global::Oracle.DataAccess.Types;

    public class TagValueList : INullable, IOracleCustomType
    {
        /// <summary>
        /// False on every list made with new.
        /// </summary>
        private bool objectIsNull;

        [OracleArrayMapping()]
        public TagValue[] TagValueArray;

        public bool IsNull
        {
            get { return this.objectIsNull; }
        }

        public static TagValueList Null
        {
            get
            {
                TagValueList tagValueList = new TagValueList();
                tagValueList.objectIsNull = true;
                return tagValueList;
            }
        }

        #region IOracleCustomType Members

        public void FromCustomObject(OracleConnection con, IntPtr pUdt)
        {
            // Each element writes its non-empty strings plus DELETED.
            OracleUdt.SetValue(con, pUdt, 0, this.TagValueArray);
        }

        public void ToCustomObject(OracleConnection con, IntPtr pUdt)
        {
            // Overwrites the array. The cast relies on TagValueListFactory.CreateArray producing
            // TagValue elements.
            this.TagValueArray = (TagValue[])OracleUdt.GetValue(con, pUdt, 0);
        }

        #endregion
    }
}
