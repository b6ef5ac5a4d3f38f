/*
 * Wraps an array of Reference so it crosses to and from Oracle as a single collection value at
 * index 0. A private flag, set only through Null, marks the instance that represents database
 * NULL.
 */
namespace Prirenor.Cloud.Catalog.Server.Store.Oracle.UDTtypes
{
    using System;
    using global::Oracle.DataAccess.Client;
    using global::Oracle.DataAccess.Types;

    public class ReferenceList : INullable, IOracleCustomType
    {
        /// <summary>
        /// False for any list created with new.
        /// </summary>
        private bool objectIsNull;

        [OracleArrayMapping()]
        public Reference[] ReferenceArray;

        public bool IsNull
        {
            get { return this.objectIsNull; }
        }

        public static ReferenceList Null
        {
            get
            {
                ReferenceList referenceList = new ReferenceList();
                referenceList.objectIsNull = true;
                return referenceList;
            }
        }

        #region IOracleCustomType Members

        public void FromCustomObject(OracleConnection con, IntPtr pUdt)
        {
            // Each Reference element writes only its non-empty string attributes.
            OracleUdt.SetValue(con, pUdt, 0, this.ReferenceArray);
        }

        public void ToCustomObject(OracleConnection con, IntPtr pUdt)
        {
            // Overwrites the array with the driver's result. The cast matches
            // ReferenceListFactory.CreateArray.
            this.ReferenceArray = (Reference[])OracleUdt.GetValue(con, pUdt, 0);
        }

        #endregion
    }
}
