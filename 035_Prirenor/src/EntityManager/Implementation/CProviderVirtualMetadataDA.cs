/*
 * Picks a vendor-specific metadata reader once, in Init, and then passes every metadata query
 * straight to it unchanged: tables, views, columns, primary and foreign keys, null and uniqueness
 * checks, and schema. Init must run before any query, because until then the link field is null
 * and each forwarding method would throw on it. Only the SqlServer and Oracle provider types are
 * accepted; any other value throws ArgumentException and leaves the field as it was.
 */
using System;
using System.Collections.Generic;
using Prirenor.DA.Defs;

namespace PrireNor.EntityManager.Implementation
{
    /// <summary>
    /// Data access layer 
    /// </summary>
    public class CProviderVirtualMetadataDA : IProviderVirtualMetadataDA
    {
        #region Link to implementation

        /// <summary>
        /// Set only by Init, and read without a null check by every query method below.
        /// </summary>
        IProviderVirtualMetadataDA m_oProvider;

        #endregion

        #region Init

        /// <summary>
        /// Loads the metadata information from cache or database
        /// </summary>        
        public void Init(EProviderType objProvider)
        {
            // Init may be called again; a later call replaces the reader chosen before.
            if (objProvider == EProviderType.SqlServer)
            {
                m_oProvider = new SqlServer.CProviderVirtualMetadataSqlServerDA();
            }
            else if (objProvider == EProviderType.Oracle)
            {
                m_oProvider = new Ora.CProviderVirtualMetadataOracleDA();
            }
            else throw new ArgumentException();
        }
        #endregion

        #region GetTableMetadata

        public List<CTableVO> GetTableMetadata(string sConn)
        {
            return m_oProvider.GetTableMetadata(sConn);
        }
        #endregion

        #region GetViewMetadata

        public List<CViewVO> GetViewMetadata(string sConn)
        {
            return m_oProvider.GetViewMetadata(sConn);
        }
        #endregion

        #region GetColumnMetadata

        public List<CColumnVO> GetColumnMetadata(string sConn, TableInfo tableInfo)
        {
            return m_oProvider.GetColumnMetadata(sConn, tableInfo);
        }

        #endregion

        #region GetPrimaryKeyMetadata

        public List<CPrimaryKeyVO> GetPrimaryKeyMetadata(string sConn, TableInfo tableInfo)
        {
            return m_oProvider.GetPrimaryKeyMetadata(sConn, tableInfo);
        }

        #endregion

        #region GetForeingKeyMetadata

        public List<CForeignVO> GetForeingKeyMetadata(string sConn, TableInfo tableInfo)
        {
            return m_oProvider.GetForeingKeyMetadata(sConn, tableInfo);
        }

        #endregion

        /// <summary>
        /// The integer comes straight from the vendor reader, and this class adds no meaning of its
        /// own to it; the same holds for HasUniqueValues.
        /// </summary>
        public int HasNullValues(string sConn, TableInfo table, IEnumerable<ColumnInfo> suggestedPkColumns)
        {
            return m_oProvider.HasNullValues(sConn, table, suggestedPkColumns);
        }

        public int HasUniqueValues(string sConn, TableInfo table, IEnumerable<ColumnInfo> suggestedPkColumns)
        {
            return m_oProvider.HasUniqueValues(sConn, table, suggestedPkColumns);
        }

        public System.Data.DataTable getSchema(string sConn, TableInfo tableInfo)
        {
            return m_oProvider.getSchema(sConn, tableInfo);
        }
    }
}
