/*
 * Keeps per-configuration caches of Oracle table metadata: primary key columns, column defaults
 * and identity columns. Each cache is stored as a custom attribute on a CConfiguration under its
 * own fixed key and is built on first use. Its constructor runs one bulk query and groups the rows
 * into per-table value objects in a dictionary that ignores the case of table names. Lookups for a
 * table absent from that dictionary run a narrower query for just that table and return the answer
 * without storing it, so repeated misses query again each time.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;

using System.Data;
using Oracle.DataAccess.Client;

using Prirenor.DA.Common.Collections.ThreadSafe;
using Prirenor.DA.Defs;
using Prirenor.UtilCommon;
using Prirenor.DA;

namespace Prirenor.DA.OracleUtil
{
    /// <summary>
    /// Primary Key Cache Container class Encapsulate the functionality
    /// of retrieving a table primary key and caching the results
    /// </summary>
    internal class CTablesPrimaryKeysCache
    {
        /// <summary>
        /// Key that identifies this cache among the configuration's custom attributes; the defaults
        /// and identities caches use different keys, so the three never overwrite each other.
        /// </summary>
        private const string m_sConfigurationCacheKey = "CTablesPrimaryKeysCache_OracleCache";

        /// <summary>
        /// Filled once in the constructor; this class never adds entries later, so tables created
        /// afterwards are only reachable through the per-table fallback query.
        /// </summary>
        private Dictionary<string, CTablePrimaryKeyVO> m_odPrimaryKeys;

        /// <summary>
        /// Public access to the Primary keys cache VOs objetc
        /// </summary>
        public Dictionary<string, CTablePrimaryKeyVO> PrimaryKeys
        {
            // Returns the dictionary itself, so any change a caller makes is seen by every later
            // lookup through the same configuration.
            get { return m_odPrimaryKeys; }
        }

        /// <summary>
        /// Constructor that loads the primary keys of all tables for the given configuration.
        /// </summary>
        private CTablesPrimaryKeysCache(CConfiguration databaseConfiguration)
        {
            // The full load runs during construction, so the first call for a configuration pays
            // for the bulk query, and if that query throws, no cache instance is produced.
            LoadAllPrimaryKeysForCache(databaseConfiguration);
        }

        /// <summary>
        /// Get the list of primary kesy of a table. 
        /// if the cache does not contains the information, it retrieve the information from the database
        /// </summary>
        public static List<string> GetTablePrimaryKey(CConfiguration databaseConfiguration, string sTableName)
        {
            List<string> result;

            CTablePrimaryKeyVO tablePrimaryKeyVO;
            // Getting the cache may trigger its construction. A hit is case-insensitive: a cache
            // built with "ORDERS" answers a lookup for "orders". The list returned on a hit is the
            // cached instance, shared with later callers.
            if (GetPrimaryKeysCacheFromCustomAttributes(databaseConfiguration).m_odPrimaryKeys.TryGetValue(sTableName, out tablePrimaryKeyVO))
            {
                result = tablePrimaryKeyVO.PrimaryKeyColumns;
            }
            else
            {
                // A miss is not written back into the cache, so each call for an uncached table
                // runs the database query again.
                result = LoadPrimaryKeyForTable(databaseConfiguration, sTableName);
            }
            return result;
        }

        /// <summary>
        /// Returns true if the cache contains the table info
        /// </summary>
        public static bool CacheContainsTable(CConfiguration databaseConfiguration, string sTableName)
        {
            // Calling this also forces the cache to load if it has not been built for the
            // configuration yet.
            return GetPrimaryKeysCacheFromCustomAttributes(databaseConfiguration).m_odPrimaryKeys.ContainsKey(sTableName);
        }

        /// <summary>
        /// GetPrimaryKeysCacheFromCustomAttributes is Thread-safe, allows to get the object using the AddIfNotExistsCustomAttribute method
        /// </summary>
        private static CTablesPrimaryKeysCache GetPrimaryKeysCacheFromCustomAttributes(CConfiguration databaseConfiguration)
        {
            CTablesPrimaryKeysCache result;
            // The existing instance is read first. Only when none is stored is the configuration
            // asked to add one through a delegate that builds the cache, and the instance returned
            // by that call is used.
            if (!databaseConfiguration.TryGetCustomAttribute<CTablesPrimaryKeysCache>(
                                                        m_sConfigurationCacheKey,
                                                        out result))
            {
                result = databaseConfiguration
                    .AddIfNotExistsCustomAttribute<CTablesPrimaryKeysCache>(
                        m_sConfigurationCacheKey,
                        new DGetNewValue<object>(delegate() { return new CTablesPrimaryKeysCache(databaseConfiguration); }));
            }
            return result;
        }

        #region Private Methods

        private void LoadAllPrimaryKeysForCache(CConfiguration databaseConfiguration)
        {
            // OrdinalIgnoreCase makes every later TryGetValue and ContainsKey on this dictionary
            // ignore the case of the table name.
            m_odPrimaryKeys = new Dictionary<string, CTablePrimaryKeyVO>(StringComparer.OrdinalIgnoreCase);
            IDataProvider dataProvider = CDAUtil.CreateDataProvider(databaseConfiguration);
            // Ordering by table and ordinal means each table's key columns are appended in
            // key-position order, so a two-column key comes out as ordinal 1 then 2.
            string sQuery = string.Join(
                                    " \n", new string[] {
                                        "select pk.TABLE_NAME, pk.COLUMN_NAME, pk.ordinal ordinal",
                                        "from vwba_sync_allpkeys pk",
                                        "order by pk.TABLE_NAME, pk.ordinal" });
            DataSet oDsPrimaryKeys = dataProvider.RunQuery(sQuery, "PKS");

            DataTable tbPKs = oDsPrimaryKeys.Tables[0];
            DataColumn TABLE_NAME = tbPKs.Columns["TABLE_NAME"];
            DataColumn COLUMN_NAME = tbPKs.Columns["COLUMN_NAME"];
            foreach (DataRow row in tbPKs.Rows)
            {
                string TABLE_NAME_Remp = row[TABLE_NAME].ToString();
                CTablePrimaryKeyVO tablePrimaryKeyVO;
                // The first row seen for a table creates its value object with an empty list;
                // later rows for the same table append to that list.
                if (!m_odPrimaryKeys.TryGetValue(TABLE_NAME_Remp, out tablePrimaryKeyVO))
                {
                    tablePrimaryKeyVO = new CTablePrimaryKeyVO(TABLE_NAME_Remp, new List<string>());
                    m_odPrimaryKeys.Add(TABLE_NAME_Remp, tablePrimaryKeyVO);
                }

                // A row with a null column name still registers the table but adds no column, so
                // that table is cached with an empty list and HasPrimaryKey false, and lookups for
                // it do not fall back to the database.
                if (!UtilCommons.IsNull(row[COLUMN_NAME]))
                {
                    string sColumn = row[COLUMN_NAME].ToString();
                    tablePrimaryKeyVO.PrimaryKeyColumns.Add(sColumn);
                }
            }
        }

        /// <summary>
        /// Narrower query used on cache misses. The name is bound as a VarChar of length 100 and
        /// compared through upper(), so a lower-case name still matches; unlike the bulk load, rows
        /// are not filtered for a null column name.
        /// </summary>
        private static List<string> LoadPrimaryKeyForTable(CConfiguration databaseConfiguration, string sTableName)
        {
            // Only load the primary key for the table passed
            List<string> primaryKeys = new List<string>();
            IDataProvider dataProvider = CDAUtil.CreateDataProvider(databaseConfiguration);
            dataProvider.AddParameter("@sTableName", EDataType.VarChar, 100, sTableName);
            string sQuery = string.Join(
                                    " \n", new string[] {
                                        "select TABLE_NAME, COLUMN_NAME, ORDINAL",
                                        "from vwba_sync_allpkeys",
                                        "where table_name = upper(@sTableName)",
                                        "order by ORDINAL" });
            DataSet oDsPrimaryKeys = dataProvider.RunQuery(sQuery, "PKS");

            DataTable tbPKs = oDsPrimaryKeys.Tables[0];
            DataColumn COLUMN_NAME = tbPKs.Columns["COLUMN_NAME"];
            foreach (DataRow row in tbPKs.Rows)
            {
                string sColumn = row[COLUMN_NAME].ToString();
                primaryKeys.Add(sColumn);
            }
            return primaryKeys;
        }
        #endregion
    }

    /// <summary>
    /// Pairs a table name with its ordered key column list. The list is kept by reference, which
    /// lets the bulk loader keep appending to it after the object is stored.
    /// </summary>
    internal class CTablePrimaryKeyVO
    {
        private string m_sTableName;

        private List<string> m_slPrimaryKeyColumns;

        public string TableName
        {
            get { return m_sTableName; }
        }
        public List<string> PrimaryKeyColumns
        {
            get { return m_slPrimaryKeyColumns; }
        }
        public bool HasPrimaryKey
        {
            // False both for a null list and for an empty one, as happens for a table that the
            // bulk query returned only with a null column.
            get { return m_slPrimaryKeyColumns != null && m_slPrimaryKeyColumns.Count > 0; }
        }

        public CTablePrimaryKeyVO(string sTableName, List<string> slPrimaryKeyColumns)
        {
            m_sTableName = sTableName;
            m_slPrimaryKeyColumns = slPrimaryKeyColumns;
        }
    }

    /// <summary>
    /// Same lazy per-configuration pattern as the primary key cache, holding for each table the
    /// columns that have a default value.
    /// </summary>
    internal class CTablesDefaultsCache
    {
        /// <summary>
        /// Distinct key so this cache does not replace the primary key cache on the same
        /// configuration.
        /// </summary>
        private const string m_sConfigurationCacheKey = "CTablesDefaultsCache_OracleCache";

        /// <summary>
        /// Case-insensitive by table name and, like the primary key cache, filled only by the
        /// constructor.
        /// </summary>
        private Dictionary<string, CTableDefaultVO> m_odDefaults;

        /// <summary>
        /// Public access to the defaults cache VOs objects
        /// </summary>
        public Dictionary<string, CTableDefaultVO> Defaults
        {
            get { return m_odDefaults; }
        }

        /// <summary>
        /// Constructor that loads the column defaults of all tables for the given configuration.
        /// </summary>
        private CTablesDefaultsCache(CConfiguration databaseConfiguration)
        {
            // The bulk load runs here, so construction fails if the defaults query fails.
            LoadAllDefaultsForCache(databaseConfiguration);
        }

        /// <summary>
        /// Gets the list of defaults of a table. 
        /// if the cache does not contains the information, it retrieve the information from the database
        /// </summary>
        public static List<CTableDefaultDataVO> GetTableDefaults(CConfiguration databaseConfiguration, string sTableName)
        {
            List<CTableDefaultDataVO> result;

            CTableDefaultVO tableDefaultVO;
            // On a hit the cached list instance is returned; on a miss the per-table query runs
            // and its result is not stored.
            if (GetDefaultsCacheFromCustomAttributes(databaseConfiguration).m_odDefaults.TryGetValue(sTableName, out tableDefaultVO))
            {
                result = tableDefaultVO.Defaults;
            }
            else
            {
                result = LoadDefaultsForTable(databaseConfiguration, sTableName);
            }
            return result;
        }

        /// <summary>
        /// Returns true if the cache contains the table info
        /// </summary>
        public static bool CacheContainsTable(CConfiguration databaseConfiguration, string sTableName)
        {
            // Forces the defaults cache to load for the configuration if it is not built yet.
            return GetDefaultsCacheFromCustomAttributes(databaseConfiguration).m_odDefaults.ContainsKey(sTableName);
        }

        /// <summary>
        /// GetDefaultsCacheFromCustomAttributes is Thread-safe, allows to get the object using the AddIfNotExistsCustomAttribute method
        /// </summary>
        private static CTablesDefaultsCache GetDefaultsCacheFromCustomAttributes(CConfiguration databaseConfiguration)
        {
            CTablesDefaultsCache result;
            // Reads any stored instance first and only otherwise asks the configuration to add one
            // built by the delegate, then uses the instance that call returns.
            if (!databaseConfiguration.TryGetCustomAttribute<CTablesDefaultsCache>(
                                                        m_sConfigurationCacheKey,
                                                        out result))
            {
                result = databaseConfiguration
                    .AddIfNotExistsCustomAttribute<CTablesDefaultsCache>(
                        m_sConfigurationCacheKey,
                        new DGetNewValue<object>(delegate() { return new CTablesDefaultsCache(databaseConfiguration); }));
            }
            return result;
        }

        #region Private Methods

        private void LoadAllDefaultsForCache(CConfiguration databaseConfiguration)
        {
            // Keys ignore case, matching the case-insensitive lookups of the other caches.
            m_odDefaults = new Dictionary<string, CTableDefaultVO>(StringComparer.OrdinalIgnoreCase);
            IDataProvider dataProvider = CDAUtil.CreateDataProvider(databaseConfiguration);
            // Reads every column of the current schema's tables that has a non-null default,
            // leaving out the WFUSER table by comparing upper-cased names.
            string sQuery = string.Join(
                                    " \n", new string[] {
                                        "select cl.TABLE_NAME TABLE_NAME, cl.COLUMN_NAME, cl.data_default COLUMN_DEFAULT ",
                                        "from (select * from user_tab_cols where data_default is not null) cl ",
                                        "where upper(cl.TABLE_NAME) not in (upper('WFUSER'))"});
            DataSet oDsDefaults = dataProvider.RunQuery(sQuery, "DEFS");

            DataTable tbDefs = oDsDefaults.Tables[0];
            DataColumn TABLE_NAME = tbDefs.Columns["TABLE_NAME"];
            DataColumn COLUMN_NAME = tbDefs.Columns["COLUMN_NAME"];
            DataColumn COLUMN_DEFAULT = tbDefs.Columns["COLUMN_DEFAULT"];
            // Rows are grouped by table name; the first row for a table creates its entry with an
            // empty list.
            foreach (DataRow row in tbDefs.Rows)
            {
                string TABLE_NAME_Remp = row[TABLE_NAME].ToString();
                CTableDefaultVO tableDefaultVO;
                if (!m_odDefaults.TryGetValue(TABLE_NAME_Remp, out tableDefaultVO))
                {
                    tableDefaultVO = new CTableDefaultVO(TABLE_NAME_Remp, new List<CTableDefaultDataVO>());
                    m_odDefaults.Add(TABLE_NAME_Remp, tableDefaultVO);
                }

                // Rows with a null column name leave the table registered with no defaults, so
                // HasDefaults is false and the cache answers without querying again.
                if (!UtilCommons.IsNull(row[COLUMN_NAME]))
                {
                    string sColumn = row[COLUMN_NAME].ToString();
                    // The default is kept as the text the query returns; it is not evaluated or
                    // converted.
                    string sDefault = row[COLUMN_DEFAULT].ToString();
                    CTableDefaultDataVO oDefaultVO = new CTableDefaultDataVO(TABLE_NAME_Remp, sColumn, sDefault);

                    tableDefaultVO.Defaults.Add(oDefaultVO);
                }
            }
        }

        /// <summary>
        /// Fallback for tables missing from the cache. Because the bulk query excludes WFUSER and
        /// this one does not, WFUSER always lands here and is queried on every call.
        /// </summary>
        private static List<CTableDefaultDataVO> LoadDefaultsForTable(CConfiguration databaseConfiguration, string sTableName)
        {
            // Only load the defaults for the table passed
            List<CTableDefaultDataVO> defaults = new List<CTableDefaultDataVO>();
            IDataProvider dataProvider = CDAUtil.CreateDataProvider(databaseConfiguration);
            dataProvider.AddParameter("@sTableName", EDataType.VarChar, 100, sTableName);
            string sQuery = string.Join(
                                    " \n", new string[] {
                                        "select TABLE_NAME, COLUMN_NAME, data_default COLUMN_DEFAULT ",
                                        "from user_tab_cols ",
                                        "where table_name = upper(@sTableName)  and  data_default is not null"});
            DataSet oDsDefaults = dataProvider.RunQuery(sQuery, "DEFS");

            DataTable tbDefs = oDsDefaults.Tables[0];
            DataColumn TABLE_NAME = tbDefs.Columns["TABLE_NAME"];
            DataColumn COLUMN_NAME = tbDefs.Columns["COLUMN_NAME"];
            DataColumn COLUMN_DEFAULT = tbDefs.Columns["COLUMN_DEFAULT"];
            foreach (DataRow row in tbDefs.Rows)
            {
                string TABLE_NAME_Remp = row[TABLE_NAME].ToString();
                string sColumn = row[COLUMN_NAME].ToString();
                string sDefault = row[COLUMN_DEFAULT].ToString();
                CTableDefaultDataVO oDefaultVO = new CTableDefaultDataVO(TABLE_NAME_Remp, sColumn, sDefault);
                defaults.Add(oDefaultVO);
            }
            return defaults;
        }
        #endregion
    }

    /// <summary>
    /// Holds one table's list of column defaults; the list is kept by reference so the loader can
    /// append to it after storing this object.
    /// </summary>
    internal class CTableDefaultVO
    {
        private string m_sTableName;

        private List<CTableDefaultDataVO> m_oDefaults;

        public string TableName
        {
            get { return m_sTableName; }
        }
        public List<CTableDefaultDataVO> Defaults
        {
            get { return m_oDefaults; }
        }
        public bool HasDefaults
        {
            // False for a null list or an empty one.
            get { return m_oDefaults != null && m_oDefaults.Count > 0; }
        }

        public CTableDefaultVO(string sTableName, List<CTableDefaultDataVO> oDefaults)
        {
            m_sTableName = sTableName;
            m_oDefaults = oDefaults;
        }
    }

    /// <summary>
    /// One column's default for one table. Its fields are set only in the constructor and exposed
    /// through getters only.
    /// </summary>
    internal class CTableDefaultDataVO
    {
        private string m_sTableName;

        private string m_sColumnName;

        private string m_sColumnDefault;

        public string TableName
        {
            get { return m_sTableName; }
        }
        public string ColumnName
        {
            get { return m_sColumnName; }
        }
        public string ColumnDefault
        {
            get { return m_sColumnDefault; }
        }

        public CTableDefaultDataVO(string sTableName, string sColumnName, string sColumnDefault)
        {
            m_sTableName = sTableName;
            m_sColumnName = sColumnName;
            m_sColumnDefault = sColumnDefault;
        }

    }

    /// <summary>
    /// Per-configuration cache of whether each table has an identity column and, if so, its seed
    /// and increment.
    /// </summary>
    internal class CTablesIdentitiesCache
    {
        /// <summary>
        /// Distinct key so this cache coexists with the primary key and defaults caches on one
        /// configuration.
        /// </summary>
        private const string m_sConfigurationCacheKey = "CTablesIdentitiesCache_OracleCache";

        /// <summary>
        /// Case-insensitive by table name; a table whose entry has null identity data is a cached
        /// "no identity" answer.
        /// </summary>
        private Dictionary<string, CTableIdentityVO> m_odIdentities;

        /// <summary>
        /// Public access to the identities cache VOs objects
        /// </summary>
        public Dictionary<string, CTableIdentityVO> Identities
        {
            get { return m_odIdentities; }
        }

        private CTablesIdentitiesCache(CConfiguration databaseConfiguration)
        {
            // The full identities load runs here on first use for a configuration.
            LoadCache(databaseConfiguration);
        }

        /// <summary>
        /// Returns if a table has identity. 
        /// if the cache does not contains the information, it retrieve the information from the database
        /// </summary>
        public static bool TableHasIdentity(CConfiguration databaseConfiguration, string sTableName)
        {
            bool result;

            CTableIdentityVO tableIdentityVO;
            // On a hit the answer comes from whether the cached entry carries identity data.
            if (GetIdentitiesCacheFromCustomAttributes(databaseConfiguration).m_odIdentities.TryGetValue(sTableName, out tableIdentityVO))
            {
                result = tableIdentityVO.HasIdentity;
            }
            else
            {
                IDataProvider dataProvider = CDAUtil.CreateDataProvider(databaseConfiguration);
                dataProvider.AddParameter("@sTableName", EDataType.VarChar, 100, sTableName);
                // On a miss the provider's constant-query template wraps a call to
                // fnBA_DB_IdentitySeed for the table; any non-null scalar counts as having an
                // identity. The answer is not cached.
                result = !UtilCommons.IsNull(dataProvider.RunQueryScalar(
                                                    string.Format(dataProvider.DatabaseProperties.ConstantQueryTemplate, "fnBA_DB_IdentitySeed(@sTableName)")));
            }
            return result;
        }

        /// <summary>
        /// Returns true if the cache contains the table info
        /// </summary>
        public static bool CacheContainsTable(CConfiguration databaseConfiguration, string sTableName)
        {
            // Forces the identities cache to load for the configuration if it is not built yet.
            return GetIdentitiesCacheFromCustomAttributes(databaseConfiguration).m_odIdentities.ContainsKey(sTableName);
        }

        /// <summary>
        /// GetIdentitiesCacheFromCustomAttributes is Thread-safe, allows to get the object using the AddIfNotExistsCustomAttribute method
        /// </summary>
        private static CTablesIdentitiesCache GetIdentitiesCacheFromCustomAttributes(CConfiguration databaseConfiguration)
        {
            CTablesIdentitiesCache result;
            // Reads any stored instance first and otherwise asks the configuration to add one
            // built by the delegate, using the instance that call returns.
            if (!databaseConfiguration.TryGetCustomAttribute<CTablesIdentitiesCache>(
                                                        m_sConfigurationCacheKey,
                                                        out result))
            {
                result = databaseConfiguration
                    .AddIfNotExistsCustomAttribute<CTablesIdentitiesCache>(
                        m_sConfigurationCacheKey,
                        new DGetNewValue<object>(delegate() { return new CTablesIdentitiesCache(databaseConfiguration); }));
            }
            return result;
        }

        #region Private Methods

        private void LoadCache(CConfiguration databaseConfiguration)
        {
            // Keys ignore case, so table names differing only in case are treated as the same key.
            m_odIdentities = new Dictionary<string, CTableIdentityVO>(StringComparer.OrdinalIgnoreCase);
            IDataProvider dataProvider = CDAUtil.CreateDataProvider(databaseConfiguration);
            string sQuery = string.Join(
                                    " \n", new string[] {
                                        "select TABLE_NAME, COLUMN_NAME, IDENTITY_SEED, IDENTITY_INCR from vwba_sync_allidentities "
                                    });
            DataSet oDsIdentities = dataProvider.RunQuery(sQuery, "IDTS");

            DataTable odtIdetities = oDsIdentities.Tables[0];
            DataColumn TABLE_NAME = odtIdetities.Columns["TABLE_NAME"];
            DataColumn COLUMN_NAME = odtIdetities.Columns["COLUMN_NAME"];
            DataColumn IDENTITY_SEED = odtIdetities.Columns["IDENTITY_SEED"];
            DataColumn IDENTITY_INCR = odtIdetities.Columns["IDENTITY_INCR"];
            // Unlike the other two loaders, each row is added directly without grouping. A second
            // row for the same table name, in any case, makes Dictionary.Add throw and the cache
            // construction fail.
            foreach (DataRow row in odtIdetities.Rows)
            {
                string TABLE_NAME_Temp = row[TABLE_NAME].ToString();
                CTableIdentityDataVO oIdentityData = null;
                // A null column name yields an entry with null identity data, so HasIdentity is
                // false for that table without a database round trip.
                if (!UtilCommons.IsNull(row[COLUMN_NAME]))
                {
                    string sColumn = row[COLUMN_NAME].ToString();
                    // Seed and increment go through their string form into Int32. A value outside
                    // the Int32 range, such as 3000000000, makes Convert throw and the cache
                    // construction fail.
                    int iIdentitySeed = Convert.ToInt32(row[IDENTITY_SEED].ToString());
                    int iIdentityIncr = Convert.ToInt32(row[IDENTITY_INCR].ToString());
                    oIdentityData = new CTableIdentityDataVO(TABLE_NAME_Temp, sColumn, iIdentitySeed, iIdentityIncr);
                }
                CTableIdentityVO tableIdentityVO = new CTableIdentityVO(TABLE_NAME_Temp, oIdentityData);
                m_odIdentities.Add(TABLE_NAME_Temp, tableIdentityVO);
            }
        }
        #endregion
    }

    /// <summary>
    /// One table's identity entry; the identity data is null when the table has no identity column.
    /// </summary>
    internal class CTableIdentityVO
    {
        private string m_sTableName;

        private CTableIdentityDataVO m_oIdentityData;

        public string TableName
        {
            get { return m_sTableName; }
        }
        public CTableIdentityDataVO IdentityData
        {
            get { return m_oIdentityData; }
        }
        public bool HasIdentity
        {
            // True exactly when identity data was supplied to the constructor.
            get { return m_oIdentityData != null; }
        }

        public CTableIdentityVO(string sTableName, CTableIdentityDataVO oIdentityData)
        {
            m_sTableName = sTableName;
            m_oIdentityData = oIdentityData;
        }
    }

    /// <summary>
    /// Identity column details for one table; set only in the constructor and read through getters.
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

        public CTableIdentityDataVO(string sTableName, string sColumnName, int iIdentitySeed, int iIdentityIncr)
        {
            m_sTableName = sTableName;
            m_sColumnName = sColumnName;
            m_iIdentitySeed = iIdentitySeed;
            m_iIdentityIncr = iIdentityIncr;
        }
    }
}
