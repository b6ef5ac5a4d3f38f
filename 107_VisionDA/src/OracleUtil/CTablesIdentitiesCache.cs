/*
 * Caches, per CConfiguration, whether each table has an identity column, along with its seed and
 * increment, and stores the cache instance in the configuration's custom attributes. The instance
 * is built on first use by a query that outer-joins babizagitables to vwba_sync_allidentities, so
 * tables without an identity are recorded too, with null identity data. TableHasIdentity reads
 * that dictionary. For names it lacks, it asks the database function fnBA_DB_IdentitySeed through
 * a scalar query on each call, without caching the answer. CTableIdentityVO wraps the possibly
 * null CTableIdentityDataVO of one table.
 */
using System;
using PrireNor.Commons.Collections;
using PrireNor.Commons.Collections.ThreadSafe;
using Prirenor.UtilCommon;
using Vision.DA;
using Vision.Defs;

namespace Vision.DA.OracleUtil
{
    /// <summary>
    /// caches the identities per table. Designed to be stored in the configurationprovider custom attributes.
    /// Use the static methods, like a stateless static class
    /// </summary>
    internal class CTablesIdentitiesCache
    {
        //returns cached identities as CDictionary<string, CTableIdentityVO> = m_odIdentities
        private const string m_sConfigurationCacheKey = "CTablesIdentitiesCache_OracleCache"; //to be used in the DatabaseConfiguration... since it lives in the configurationprovider

        /// <summary>
        /// Case-insensitive on table name, with one entry per row of the load query and null
        /// IdentityData for tables that have no identity.
        /// </summary>
        private CDictionary<string, CTableIdentityVO> m_odIdentities; //table name is the key

        public CDictionary<string, CTableIdentityVO> Identities
        {
            get { return m_odIdentities; }
        }

        /// <summary>
        /// Reached only through the factory delegate in GetIdentitiesCacheFromCustomAttributes;
        /// loading happens during construction.
        /// </summary>
        private CTablesIdentitiesCache(CConfiguration databaseConfiguration)
        {
            LoadCache(databaseConfiguration);
        }

        /// <summary>
        /// A known table is answered from the cache, and an entry with null identity data gives
        /// false without a database call.
        /// </summary>
        public static bool TableHasIdentity(CConfiguration databaseConfiguration, string sTableName)
        {
            bool retval;

            //get identities cache from custom attributes
            CTablesIdentitiesCache cache = GetIdentitiesCacheFromCustomAttributes(databaseConfiguration);

            //get the table's identity data
            CTableIdentityVO tableIdentityData;
            if (cache.m_odIdentities.TryGetValue(sTableName, out tableIdentityData))
            {
                retval = tableIdentityData.HasIdentity;
            }
            else
            {
                // Names absent from the cache, such as tables outside babizagitables, land here;
                // ConstantQueryTemplate is formatted with the function call as its argument to
                // form a query returning one value.
                IDataProvider dataProvider = CDAUtil.CreateDataProvider(databaseConfiguration);

                dataProvider.AddParameter("@sTableName", EDataType.VarChar, 100, sTableName);
                object dbResult = dataProvider.RunQueryScalar(
                    string.Format(dataProvider.DatabaseProperties.ConstantQueryTemplate, "fnBA_DB_IdentitySeed(@sTableName)"));

                // Any value that UtilCommons.IsNull does not treat as null counts as having an
                // identity, whatever that value is.
                retval = !UtilCommons.IsNull(dbResult);
            }
            return retval;
        }

        /// <summary>
        /// True for every loaded table, including those cached as having no identity.
        /// </summary>
        public static bool CacheContainsTable(CConfiguration databaseConfiguration, string sTableName)
        {
            //get identities cache from custom attributes
            CTablesIdentitiesCache cache = GetIdentitiesCacheFromCustomAttributes(databaseConfiguration);

            return cache.m_odIdentities.ContainsKey(sTableName);
        }

        private static CTablesIdentitiesCache GetIdentitiesCacheFromCustomAttributes(CConfiguration databaseConfiguration)
        {
            CTablesIdentitiesCache cache;
            // Plain lookup first; the add-if-absent call and its factory delegate are reached only
            // when no cache is stored yet.
            if (!databaseConfiguration.TryGetCustomAttribute(m_sConfigurationCacheKey, out cache))
            {
                cache = databaseConfiguration.AddIfNotExistsCustomAttribute<CTablesIdentitiesCache>(
                    m_sConfigurationCacheKey,
                    new DGetNewValue<object>(() => new CTablesIdentitiesCache(databaseConfiguration)));
            }

            return cache;
        }

        /// <summary>
        /// Builds a fresh case-insensitive dictionary from the outer-joined query; rows for tables
        /// without an identity carry null COLUMN_NAME, IDENTITY_SEED and IDENTITY_INCR.
        /// </summary>
        private void LoadCache(CConfiguration databaseConfiguration)
        {
            //create empty cache
            m_odIdentities = new CDictionary<string, CTableIdentityVO>(StringComparer.OrdinalIgnoreCase);

            //create datasetprovider
            IDataProvider dataProvider = CDAUtil.CreateDataProvider(databaseConfiguration);

            //run query
            System.Data.DataTable dataTable = dataProvider.RunQuery(
                string.Join(" \n", new[]
                {
                    "select bt.tableName TABLE_NAME, idt.COLUMN_NAME, idt.IDENTITY_SEED, idt.IDENTITY_INCR",
                    "from babizagitables bt, vwba_sync_allidentities idt",
                    "where upper(bt.tableName) = idt.TABLE_NAME (+)"
                }),
                "IDTS").Tables[0];

            //get columns
            System.Data.DataColumn colTableName = dataTable.Columns["TABLE_NAME"];
            System.Data.DataColumn colColumnName = dataTable.Columns["COLUMN_NAME"];
            System.Data.DataColumn colIdentitySeed = dataTable.Columns["IDENTITY_SEED"];
            System.Data.DataColumn colIdentityIncr = dataTable.Columns["IDENTITY_INCR"];

            //iterate data, load data into cache
            foreach (System.Data.DataRow row in dataTable.Rows)
            {
                //get row values
                string sTableName = row[colTableName].ToString();

                //stays null when the table has no identity
                CTableIdentityDataVO tableIdentityData = null;

                //get identity column values
                if (!UtilCommons.IsNull(row[colColumnName]))
                {
                    string sColumnName = row[colColumnName].ToString();
                    // Seed and increment are read only when a column name exists, converted
                    // through their string form; for example "1" and "1" give 1 and 1, and a
                    // non-numeric or out-of-range value makes Convert.ToInt32 throw, so the load
                    // fails.
                    int iSeed = Convert.ToInt32(row[colIdentitySeed].ToString());
                    int iIncr = Convert.ToInt32(row[colIdentityIncr].ToString());
                    tableIdentityData = new CTableIdentityDataVO(sTableName, sColumnName, iSeed, iIncr);
                }

                //create the identity data, store even if null
                CTableIdentityVO cTableIdentityVO = new CTableIdentityVO(sTableName, tableIdentityData);
                // Each row adds its own entry instead of merging by table name as the defaults
                // loader does.
                m_odIdentities.Add(sTableName, cTableIdentityVO);
            }
        }
    }

    /// <summary>
    /// vo to hold the identity info for a table
    /// </summary>
    internal class CTableIdentityVO
    {
        private string m_sTableName;
        /// <summary>
        /// Null when the table has no identity; HasIdentity depends only on this.
        /// </summary>
        private CTableIdentityDataVO m_oIdentityData;

        public string TableName
        {
            get { return m_sTableName; }
        }

        public CTableIdentityDataVO IdentityData
        {
            get { return m_oIdentityData; }
        }

        /// <summary>
        /// True exactly when identity data was supplied, which the loader does only for rows with a
        /// column name.
        /// </summary>
        public bool HasIdentity
        {
            get { return m_oIdentityData != null; }
        }

        public CTableIdentityVO(
            string sTableName,
            CTableIdentityDataVO oIdentityData)
        {
            m_sTableName = sTableName;
            m_oIdentityData = oIdentityData;
        }
    }

    /// <summary>
    /// vo to hold the table identity data, made for caching
    /// </summary>
    internal class CTableIdentityDataVO
    {
        private string m_sTableName;
        private string m_sColumnName;
        private int m_iIdentitySeed;
        private int m_iIdentityIncr;

        public string TableName
        {
            get { return m_sTableName; }
        }

        public string ColumnName
        {
            get { return m_sColumnName; }
        }

        public int IdentitySeed
        {
            get { return m_iIdentitySeed; }
        }

        public int IdentityIncr
        {
            get { return m_iIdentityIncr; }
        }

        public CTableIdentityDataVO(
            string sTableName,
            string sColumnName,
            int iIdentitySeed,
            int iIdentityIncr)
        {
            m_sTableName = sTableName;
            m_sColumnName = sColumnName;
            m_iIdentitySeed = iIdentitySeed;
            m_iIdentityIncr = iIdentityIncr;
        }
    }
}
