/*
 * Carries one row of indexed-object data to Oracle as a user-defined object type, with each
 * property tied to a type attribute through OracleObjectMapping. When the value is sent, the
 * provider calls FromCustomObject to copy the properties into the native object. Null returns an
 * instance that reports IsNull, so a database null can be bound instead of a value.
 */
using System;
using Oracle.DataAccess.Client;
using Oracle.DataAccess.Types;


namespace Prirenor.Cloud.Catalog.Server.Store.Oracle.UDTtypes
{
    public class CatalogIndexedObjects : INullable, IOracleCustomType
    {
        #region Members

        /// <summary>
        /// Set to true only through Null; an instance built with new reports IsNull as false.
        /// </summary>
        private bool _objectIsNull;

        [OracleObjectMapping("ROOTOBJECT")]
        public string RootObject { get; set; }
        [OracleObjectMapping("NAME")]
        public string Name { get; set; }
        [OracleObjectMapping("SOURCEGUID")]
        public string SourceGuid { get; set; }
        [OracleObjectMapping("TARGETGUID")]
        public string TargetGuid { get; set; }
        /// <summary>
        /// A short rather than a bool; whatever number is set is written unchanged.
        /// </summary>
        [OracleObjectMapping("DELETED")]
        public short Deleted { get; set; }
        #endregion

        #region Public Properties

        /// <summary>
        /// Builds a new instance on every access, so two reads never return the same object; its
        /// mapped properties all stay at their defaults.
        /// </summary>
        public static CatalogIndexedObjects Null
        {
            get
            {
                var prirenorCatalogIndexedObjects = new CatalogIndexedObjects
                {
                    _objectIsNull = true
                };
                return prirenorCatalogIndexedObjects;
            }
        }

        public bool IsNull
        {
            get { return _objectIsNull; }
        }

        #endregion

        /// <summary>
        /// As in PrirenorCatalog, empty or null strings are left unset; only Deleted is always
        /// written.
        /// </summary>
        public void FromCustomObject(OracleConnection con, IntPtr pUdt)
        {
            if (!string.IsNullOrEmpty(RootObject))
            {
                OracleUdt.SetValue(con, pUdt, "ROOTOBJECT", RootObject);
            }

            if (!string.IsNullOrEmpty(Name))
            {
                OracleUdt.SetValue(con, pUdt, "NAME", Name);
            }
            if (!string.IsNullOrEmpty(SourceGuid))
            {
                OracleUdt.SetValue(con, pUdt, "SOURCEGUID", SourceGuid);
            }
            if (!string.IsNullOrEmpty(TargetGuid))
            {
                OracleUdt.SetValue(con, pUdt, "TARGETGUID", TargetGuid);
            }
            // Deleted is a value type, so it is written even when it was never set, and then goes
            // out as 0.
            OracleUdt.SetValue(con, pUdt, "DELETED", Deleted);
        }

        public void ToCustomObject(OracleConnection con, IntPtr pUdt)
        {
            
        }
    }
}
