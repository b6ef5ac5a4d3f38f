/*
 * Caches Oracle column default expressions per table inside a CConfiguration's custom attributes,
 * so each configuration holds one cache instance. The first call to either public static method
 * builds that instance. Its constructor loads the defaults for every table listed in
 * babizagitables with one outer-joined query, and later calls reuse it. GetTableDefaults answers
 * from that dictionary and falls back to a single-table query for names it does not hold, without
 * storing that result. CTableDefaultVO groups the per-column CTableDefaultDataVO records of one
 * table.
 */
using System;
using PrireNor.Commons.Collections;
using PrireNor.Commons.Collections.ThreadSafe;
using Prirenor.UtilCommon;
using Vision.Defs;
using Vision.DA;

namespace Vision.DA.OracleUtil
{
    /// <summary>
    /// caches the column defaults per table. Designed to be stored in the configurationprovider custom attributes.
    /// Use the static methods, like a stateless static class
    /// </summary>
    internal class CTablesDefaultsCache
    {
        //returns cached column defaults information as CDictionary<string, CTableDefaultVO> = m_odDefaults
        private const string m_sConfigurationCacheKey = "CTablesDefaultsCache_OracleCache"; //to be used in the DatabaseConfiguration... since it lives in the configurationprovider

        /// <summary>
        /// Keyed by table name with OrdinalIgnoreCase, so "Orders" and "ORDERS" reach the same
        /// entry. It is filled once in the constructor, and a listed table with no defaulted
        /// columns still gets an entry with an empty list.
        /// </summary>
        private CDictionary<string, CTableDefaultVO> m_odDefaults;

        public CDictionary<string, CTableDefaultVO> Defaults
        {
            get { return m_odDefaults; }
        }

        /// <summary>
        /// Private, so instances come only from the factory delegate in
        /// GetDefaultsCacheFromCustomAttributes; the database query runs here, during construction.
        /// </summary>
        private CTablesDefaultsCache(CConfiguration databaseConfiguration)
        {
            LoadAllDefaultsForCache(databaseConfiguration);
        }

        /// <summary>
        /// Returns the table's defaults, or an empty list if it has none. A babizagitables table
        /// without defaults returns its cached empty list with no query. A table outside
        /// babizagitables, or WFUSER, which the bulk load excludes, goes to LoadDefaultsForTable on
        /// every call.
        /// </summary>
        public static CList<CTableDefaultDataVO> GetTableDefaults(CConfiguration databaseConfiguration, string sTableName)
        {
            CList<CTableDefaultDataVO> retval;

            //get defaults cache from custom attributes
            CTablesDefaultsCache cache = GetDefaultsCacheFromCustomAttributes(databaseConfiguration);

            //get the table's defaults data
            CTableDefaultVO tableDefaultData;
            if (cache.m_odDefaults.TryGetValue(sTableName, out tableDefaultData))
            {
                // Hands back the list held in the cache itself, so a caller that adds to it
                // changes the cached defaults.
                retval = tableDefaultData.Defaults;
            }
            else
            {
                // The result is not written back, so repeated calls for the same uncached name
                // query the database each time.
                retval = LoadDefaultsForTable(databaseConfiguration, sTableName);
            }
            return retval;
        }

        /// <summary>
        /// Also true for tables cached with an empty list, so this reports cache membership, not
        /// whether a table has defaults.
        /// </summary>
        public static bool CacheContainsTable(CConfiguration databaseConfiguration, string sTableName)
        {
            //get defaults cache from custom attributes
            CTablesDefaultsCache cache = GetDefaultsCacheFromCustomAttributes(databaseConfiguration);

            return cache.m_odDefaults.ContainsKey(sTableName);
        }

        /// <summary>
        /// Tries a plain lookup first; only when the key is absent does it call
        /// AddIfNotExistsCustomAttribute, whose delegate constructs and loads a new cache.
        /// </summary>
        private static CTablesDefaultsCache GetDefaultsCacheFromCustomAttributes(CConfiguration databaseConfiguration)
        {
            CTablesDefaultsCache cache;
            if (!databaseConfiguration.TryGetCustomAttribute(m_sConfigurationCacheKey, out cache))
            {
                cache = databaseConfiguration.AddIfNotExistsCustomAttribute<CTablesDefaultsCache>(
                    m_sConfigurationCacheKey,
                    new DGetNewValue<object>(() => new CTablesDefaultsCache(databaseConfiguration)));
            }

            return cache;
        }

        /// <summary>
        /// The query lists every babizagitables table except WFUSER, outer-joined by the Oracle (+)
        /// marker to user_tab_cols rows with a non-null data_default, so tables without such
        /// columns still appear once, with null column fields.
        /// </summary>
        private void LoadAllDefaultsForCache(CConfiguration databaseConfiguration)
        {
            //create empty cache
            m_odDefaults = new CDictionary<string, CTableDefaultVO>(StringComparer.OrdinalIgnoreCase);

            //create datasetprovider
            IDataProvider dataProvider = CDAUtil.CreateDataProvider(databaseConfiguration);

            //run query
            System.Data.DataTable dataTable = dataProvider.RunQuery(
                string.Join(" \n", new[]
                {
                    "select bt.tableName TABLE_NAME, cl.COLUMN_NAME, cl.data_default COLUMN_DEFAULT",
                    "from babizagitables bt, (select * from user_tab_cols where data_default is not null) cl",
                    "where upper(bt.tableName) = cl.TABLE_NAME (+)",
                    "   and upper(bt.tableName) not in (upper('WFUSER'))"
                }),
                "DEFS").Tables[0];

            //get columns
            System.Data.DataColumn colTableName = dataTable.Columns["TABLE_NAME"];
            System.Data.DataColumn colColumnName = dataTable.Columns["COLUMN_NAME"];
            System.Data.DataColumn colColumnDefault = dataTable.Columns["COLUMN_DEFAULT"];

            //iterate data, load data into cache
            foreach (System.Data.DataRow row in dataTable.Rows)
            {
                //get row values
                string sTableName = row[colTableName].ToString();

                //check if already exists a record for this tablename
                CTableDefaultVO cTableDefaultVO;
                // A table with several defaulted columns yields several rows; the first creates
                // the bucket and later ones append to it.
                if (!m_odDefaults.TryGetValue(sTableName, out cTableDefaultVO))
                {
                    //create a new bucket to put the findings
                    cTableDefaultVO = new CTableDefaultVO(sTableName, new CList<CTableDefaultDataVO>());
                    m_odDefaults.Add(sTableName, cTableDefaultVO);
                }

                // A null column name comes from the outer join and marks a table with no defaults,
                // which keeps its empty bucket.
                if (!UtilCommons.IsNull(row[colColumnName]))
                {
                    //store in the bucket
                    string sColumnName = row[colColumnName].ToString();
                    // The default expression is kept as the string ToString returns; it is not
                    // parsed or evaluated here.
                    string sColumnDefault = row[colColumnDefault].ToString();
                    CTableDefaultDataVO cTableDefaultDataVO = new CTableDefaultDataVO(sTableName, sColumnName,
                        sColumnDefault);
                    cTableDefaultVO.Defaults.Add(cTableDefaultDataVO);
                }
            }
        }

        /// <summary>
        /// Queries user_tab_cols for one table, upper-casing the name in SQL, and returns only
        /// columns whose default is non-null; no rows gives an empty list. It neither consults
        /// babizagitables nor excludes WFUSER.
        /// </summary>
        private static CList<CTableDefaultDataVO> LoadDefaultsForTable(CConfiguration databaseConfiguration, string sTableName)
        {
            //create an empty list
            CList<CTableDefaultDataVO> slDefaults = new CList<CTableDefaultDataVO>();

            //create datasetprovider
            IDataProvider dataProvider = CDAUtil.CreateDataProvider(databaseConfiguration);

            //params
            dataProvider.AddParameter("@sTableName", EDataType.VarChar, 100, sTableName);

            //run query
            System.Data.DataTable dataTable = dataProvider.RunQuery(
                string.Join(" \n", new[]
                {
                    "select TABLE_NAME, COLUMN_NAME, data_default COLUMN_DEFAULT ",
                    "from user_tab_cols ",
                    "where table_name = upper(@sTableName)  and  data_default is not null",
                }),
                "DEFS").Tables[0];

            //get columns
            System.Data.DataColumn colTableName = dataTable.Columns["TABLE_NAME"];
            System.Data.DataColumn colColumnName = dataTable.Columns["COLUMN_NAME"];
            System.Data.DataColumn colColumnDefault = dataTable.Columns["COLUMN_DEFAULT"];

            //iterate data, load data into cache
            foreach (System.Data.DataRow row in dataTable.Rows)
            {
                //get row values
                string sTname = row[colTableName].ToString();
                string sCName = row[colColumnName].ToString();
                string sCDefault = row[colColumnDefault].ToString();
                // The table name here comes from user_tab_cols, so it equals the upper-cased
                // input, while cached entries keep the babizagitables spelling.
                CTableDefaultDataVO cTableDefaultDataVO = new CTableDefaultDataVO(sTname, sCName, sCDefault);
                slDefaults.Add(cTableDefaultDataVO);
            }

            return slDefaults;
        }
    }

    /// <summary>
    /// vo to hold the table default info for a table
    /// </summary>
    internal class CTableDefaultVO
    {
        private string m_sTableName;
        private CList<CTableDefaultDataVO> m_oDefaults;

        public string TableName
        {
            get { return m_sTableName; }
        }

        /// <summary>
        /// Returns the list given to the constructor; the bulk loader keeps appending to it after
        /// this object is already in the dictionary.
        /// </summary>
        public CList<CTableDefaultDataVO> Defaults
        {
            get { return m_oDefaults; }
        }

        public bool HasDefaults
        {
            get { return m_oDefaults != null && m_oDefaults.Count > 0; }
        }

        public CTableDefaultVO(
            string sTableName,
            CList<CTableDefaultDataVO> oDefaults)
        {
            m_sTableName = sTableName;
            m_oDefaults = oDefaults;
        }
    }

    /// <summary>
    /// vo to hold the table default info for a column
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

        public CTableDefaultDataVO(
            string sTableName,
            string sColumnName,
            string sColumnDefault)
        {
            m_sTableName = sTableName;
            m_sColumnName = sColumnName;
            m_sColumnDefault = sColumnDefault;
        }
    }
}
