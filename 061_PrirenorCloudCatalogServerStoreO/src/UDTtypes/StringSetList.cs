/*
 * Wraps an array of StringSet so it moves to and from Oracle as one collection at index 0. A
 * private flag, set only through Null, marks the list that stands for database NULL.
 */
namespace Prirenor.Cloud.Catalog.Server.Store.Oracle.UDTtypes
{
    using System;
    using global::Oracle.DataAccess.Client;
    using global::Oracle.DataAccess.Types;

    public class StringSetList : INullable, IOracleCustomType
    {
        /// <summary>
        /// Stays false on lists made with new.
        /// </summary>
        private bool objectIsNull;

        [OracleArrayMapping()]
        public StringSet[] StringSetArray;

        public bool IsNull
        {
            get { return this.objectIsNull; }
        }

        public static StringSetList Null
        {
            get
            {
                StringSetList stringSetList = new StringSetList();
                stringSetList.objectIsNull = true;
                return stringSetList;
            }
        }

        #region IOracleCustomType Members

        public void FromCustomObject(OracleConnection con, IntPtr pUdt)
        {
            // Each element writes STRINGOBJECT only when its string is non-empty.
            OracleUdt.SetValue(con, pUdt, 0, this.StringSetArray);
        }

        public void ToCustomObject(OracleConnection con, IntPtr pUdt)
        {
            // Replaces the held array. The cast matches StringSetListFactory.CreateArray.
            this.StringSetArray = (StringSet[])OracleUdt.GetValue(con, pUdt, 0);
        }

        #endregion
    }
}
