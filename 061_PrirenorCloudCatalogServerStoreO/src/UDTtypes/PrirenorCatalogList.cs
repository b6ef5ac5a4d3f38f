/*
 * Binds a whole collection of PrirenorCatalog objects as one Oracle collection value. Both writing
 * and reading go through attribute index 0, which for a collection type stands for the collection
 * itself, and the list factory supplies the typed element array.
 */
using System;

using Oracle.DataAccess.Client;
using Oracle.DataAccess.Types;

namespace Prirenor.Cloud.Catalog.Server.Store.Oracle.UDTtypes
{
    /// <summary>
    /// Collection wrapper for BABIZAGICATALOGTYPELIST; the whole collection is held in
    /// PrirenorCatalogArray.
    /// </summary>
    public class PrirenorCatalogList : INullable, IOracleCustomType
    {
        [OracleArrayMapping()]
        public PrirenorCatalog[] PrirenorCatalogArray;

        private bool objectIsNull;

        public bool IsNull { get { return objectIsNull; } }

        public static PrirenorCatalogList Null
        {
            get
            {
                var prirenorCatalogList = new PrirenorCatalogList
                {
                    objectIsNull = true
                };
                return prirenorCatalogList;
            }
        }

        public void FromCustomObject(OracleConnection con, IntPtr pUdt)
        {
            OracleUdt.SetValue(con, pUdt, 0, PrirenorCatalogArray);
        }

        public void ToCustomObject(OracleConnection con, IntPtr pUdt)
        {
           // The cast expects the provider to return the array that CreateArray made, which is a
           // PrirenorCatalog[].
           PrirenorCatalogArray = (PrirenorCatalog[])OracleUdt.GetValue(con, pUdt, 0);
        }
    }

    [OracleCustomTypeMapping("BABIZAGICATALOGTYPELIST")]
    public class PrirenorCatalogListFactory : IOracleCustomTypeFactory, IOracleArrayTypeFactory
    {
        public IOracleCustomType CreateObject()
        {
            return new PrirenorCatalogList();
        }

        /// <summary>
        /// numElems comes from the provider, and a count of 0 gives an empty array.
        /// </summary>
        public Array CreateArray(int numElems)
        {
            return new PrirenorCatalog[numElems];
        }

        public Array CreateStatusArray(int numElems)
        {
            // Returning null here means no array of per-element status values is supplied.
            return null;
        }
    }
}
