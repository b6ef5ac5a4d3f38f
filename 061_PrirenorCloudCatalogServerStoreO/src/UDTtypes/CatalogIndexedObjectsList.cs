/*
 * Wraps an array of CatalogIndexedObjects so it can cross to and from Oracle as one collection
 * value. The whole array is written or read in a single call at index 0, and a private flag marks
 * an instance that stands for database NULL. CatalogIndexedObjectsListFactory creates both the
 * wrapper and the element array when Oracle hands back a value.
 */
namespace Prirenor.Cloud.Catalog.Server.Store.Oracle.UDTtypes
{
    using System;
    using global::Oracle.DataAccess.Client;
    using global::Oracle.DataAccess.Types;

    public class CatalogIndexedObjectsList : INullable, IOracleCustomType
    {
        /// <summary>
        /// Only the static Null property sets this flag, so a list built with new always reports
        /// not null.
        /// </summary>
        private bool objectIsNull;

        [OracleArrayMapping()]
        public CatalogIndexedObjects[] CatalogIndexedObjectsArray;

        public bool IsNull
        {
            get { return this.objectIsNull; }
        }

        public static CatalogIndexedObjectsList Null
        {
            get
            {
                CatalogIndexedObjectsList catalogIndexedObjectsList = new CatalogIndexedObjectsList();
                catalogIndexedObjectsList.objectIsNull = true;
                return catalogIndexedObjectsList;
            }
        }

        #region IOracleCustomType Members

        public void FromCustomObject(OracleConnection con, IntPtr pUdt)
        {
            // Sends the entire array as the collection's contents in one call; the elements are
            // not written one by one here.
            OracleUdt.SetValue(con, pUdt, 0, this.CatalogIndexedObjectsArray);
        }

        public void ToCustomObject(OracleConnection con, IntPtr pUdt)
        {
            // Replaces the array wholesale. The cast relies on the driver building the array
            // through CatalogIndexedObjectsListFactory.CreateArray, which returns exactly this
            // element type.
            this.CatalogIndexedObjectsArray = (CatalogIndexedObjects[])OracleUdt.GetValue(con, pUdt, 0);
        }

        #endregion
    }
}
