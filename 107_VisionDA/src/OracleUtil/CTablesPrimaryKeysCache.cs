using System;
using PrireNor.Commons.Collections;
using PrireNor.Commons.Collections.ThreadSafe;
using Prirenor.UtilCommon;
using Vision.Defs;
using Vision.DA;

namespace Vision.DA.OracleUtil
{
    /// <summary>
    /// caches the primary keys per table. Designed to be stored in the configurationprovider custom attributes.
    /// Use the static methods, like a stateless static class
    /// </summary>
    internal class CTablesPrimaryKeysCache
    {
        //returns cached primary keys information as CDictionary<string, CTablePrimaryKeyVO> = m_odPrimaryKeys
        private const string m_sConfigurationCacheKey = "CTablesPrimaryKeysCache_OracleCache"; //to be used in the DatabaseConfiguration... since it lives in the configurationprovider

        private CDictionary<string, CTablePrimaryKeyVO> m_odPrimaryKeys;

        public CDictionary<string, CTablePrimaryKeyVO> PrimaryKeys
        {
            get { return m_odPrimaryKeys; }
        }

        private CTablesPrimaryKeysCache(CConfiguration databaseConfiguration)
        {
            LoadAllPrimaryKeysForCache(databaseConfiguration);
        }

        /// <summary>
        /// Cached tables return the shared list instance, so callers must not modify it; unknown
        /// tables are queried directly each time and never added to the cache.
        /// </summary>
        public static CList<string> GetTablePrimaryKey(CConfiguration databaseConfiguration, string sTableName)
        {
            CList<string> retval;

            //get Primary keys cache from custom attributes
            CTablesPrimaryKeysCache cache = GetPrimaryKeysCacheFromCustomAttributes(databaseConfiguration);

            //get the table's primary key data
            CTablePrimaryKeyVO tablePrimaryKeyData;
            if (cache.m_odPrimaryKeys.TryGetValue(sTableName, out tablePrimaryKeyData))
            {
                retval = tablePrimaryKeyData.PrimaryKeyColumns;
            }
            else
            {
                retval = LoadPrimaryKeyForTable(databaseConfiguration, sTableName);
            }
            return retval;
        }

        public static bool CacheContainsTable(CConfiguration databaseConfiguration, string sTableName)
        {
            //get Primary keys cache from custom attributes
            CTablesPrimaryKeysCache cache = GetPrimaryKeysCacheFromCustomAttributes(databaseConfiguration);

            return cache.m_odPrimaryKeys.ContainsKey(sTableName);
        }

        private static CTablesPrimaryKeysCache GetPrimaryKeysCacheFromCustomAttributes(CConfiguration databaseConfiguration)
        {
            CTablesPrimaryKeysCache cache;
            if (!databaseConfiguration.TryGetCustomAttribute(m_sConfigurationCacheKey, out cache))
            {
                // AddIfNotExists keeps a single instance if two threads race past the TryGet; the
                // losing instance may still run its full load query.
                cache = databaseConfiguration.AddIfNotExistsCustomAttribute<CTablesPrimaryKeysCache>(
                    m_sConfigurationCacheKey,
                    new DGetNewValue<object>(() => new CTablesPrimaryKeysCache(databaseConfiguration)));
            }

            return cache;
        }

        private void LoadAllPrimaryKeysForCache(CConfiguration databaseConfiguration)
        {
            //create empty cache
            m_odPrimaryKeys = new CDictionary<string, CTablePrimaryKeyVO>(StringComparer.OrdinalIgnoreCase);

            //create datasetprovider
            IDataProvider dataProvider = CDAUtil.CreateDataProvider(databaseConfiguration);

            //run query
            System.Data.DataTable dataTable = dataProvider.RunQuery(
                string.Join(" \n", new[]
                {
                    "select bt.tableName TABLE_NAME, pk.COLUMN_NAME, pk.ordinal ordinal",
                    "from babizagitables bt, vwba_sync_allpkeys pk",
                    "where upper(bt.tableName) = pk.TABLE_NAME (+)",
                    "order by bt.tableName, pk.ordinal",
                }),
                "PKS").Tables[0];

            //get columns
            System.Data.DataColumn colTableName = dataTable.Columns["TABLE_NAME"];
            System.Data.DataColumn colColumnName = dataTable.Columns["COLUMN_NAME"];

            //iterate data, load data into cache
            foreach (System.Data.DataRow row in dataTable.Rows)
            {
                //get row values
                string sTableName = row[colTableName].ToString();

                //check if already exists a record for this tablename
                CTablePrimaryKeyVO cTablePrimaryKeyVO;
                if (!m_odPrimaryKeys.TryGetValue(sTableName, out cTablePrimaryKeyVO))
                {
                    //create a new bucket to put the findings
                    cTablePrimaryKeyVO = new CTablePrimaryKeyVO(sTableName, new CList<string>());
                    m_odPrimaryKeys.Add(sTableName, cTablePrimaryKeyVO);
                }

                // A null column name is the outer-join placeholder for a table with no key; it
                // creates the entry but adds no column.
                if (!UtilCommons.IsNull(row[colColumnName]))
                {
                    //store in the bucket
                    string sColumnName = row[colColumnName].ToString();
                    cTablePrimaryKeyVO.PrimaryKeyColumns.Add(sColumnName);
                }
            }
        }

        /// <summary>
        /// Returns the key columns in ordinal order; an unknown table gives an empty list.
        /// </summary>
        private static CList<string> LoadPrimaryKeyForTable(CConfiguration databaseConfiguration, string sTableName)
        {
            //create an empty list
            CList<string> slPrimaryKeys = new CList<string>();

            //create datasetprovider
            IDataProvider dataProvider = CDAUtil.CreateDataProvider(databaseConfiguration);

            //params
            dataProvider.AddParameter("@sTableName", EDataType.VarChar, 100, sTableName);

            //run query
            System.Data.DataTable dataTable = dataProvider.RunQuery(
                string.Join(" \n", new[]
	                {
	                    "select TABLE_NAME, COLUMN_NAME, ORDINAL",
	                    "from vwba_sync_allpkeys",
	                    "where table_name = upper(@sTableName)",
	                    "order by ORDINAL",
	                }),
	            "PKS").Tables[0];

            //get columns
            System.Data.DataColumn colColumnName = dataTable.Columns["COLUMN_NAME"];

            //iterate data, load data into cache
            foreach (System.Data.DataRow row in dataTable.Rows)
            {
                //get row values
                string sColumnName = row[colColumnName].ToString();
                slPrimaryKeys.Add(sColumnName);
            }

            return slPrimaryKeys;
        }
    }

    /// <summary>
    /// vo to hold the primary key info foro a table
    /// </summary>
    internal class CTablePrimaryKeyVO
    {
        private string m_sTableName;
        private CList<string> m_slPrimaryKeyColumns;

        public string TableName
        {
            get { return m_sTableName; }
        }

        public CList<string> PrimaryKeyColumns
        {
            get { return m_slPrimaryKeyColumns; }
        }

        public bool HasPrimaryKey
        {
            get { return m_slPrimaryKeyColumns != null && m_slPrimaryKeyColumns.Count > 0; }
        }

        public CTablePrimaryKeyVO(
            string sTableName,
            CList<string> slPrimaryKeyColumns)
        {
            m_sTableName = sTableName;
            m_slPrimaryKeyColumns = slPrimaryKeyColumns;
        }
    }
}
