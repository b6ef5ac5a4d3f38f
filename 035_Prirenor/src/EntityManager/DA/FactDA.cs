   /*
    * Fetches the rows of a child entity whose source column equals one given value, for Single or
    * Multiple relationships. Each overload builds the SELECT as text, binds the value as
    * @FactParam, runs it and returns the table "CHILDENTITIES". The virtual-entity overload joins
    * the key table to the entity source on the key column and can also return a cache-date column.
    * Every call opens its own provider from the shared static configuration and disposes it before
    * returning.
    */
   #region Using Directives

using System;
using System.Data;
using System.Text;
using PrireNor.Defs;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Trace;
using Prirenor.UtilCommon;

#endregion Using Directives

namespace PrireNor.EntityManager.DA
{
    internal class FactDA
    {

        /// <summary>
        /// Static, so one configuration is shared by every FactDA; it stays null until first read
        /// or set.
        /// </summary>
        private static CConfiguration _configuration;

        public static CConfiguration Configuration
        {
            // The first read falls back to the default configuration and stores it; assigning null
            // makes the next read fall back again.
            get { return _configuration ?? (_configuration = CConfiguration.DefaultConfiguration); }
            set { _configuration = value; }
        }

        public DataTable GetChildEntitiesIDsForSingleMultiple(CAttribData attribSource, EntityMetadata rightEntity, bool bIncludeCacheDate, bool bLoadAllAttributes = false)
        {
            //	defino un objeto database
            using (var m_oDataProvider = GetDataProvider())
            {


                StringBuilder sSql = new StringBuilder();

                // With bLoadAllAttributes true every column is selected; otherwise only the key
                // column.
                var keyColumns = (bLoadAllAttributes) ? "*" : rightEntity.KeyColumn;
                // Table and column names go into the text as they are; only the compared value is
                // bound. Example: source "S", key "id", attribute source "c" gives "SELECT id FROM
                // S  WHERE S.c = @FactParam".
                sSql.AppendFormat("SELECT {1} FROM {0} ", rightEntity.EntitySource, keyColumns);

                sSql.AppendFormat(" WHERE {0}.{1} = @FactParam", rightEntity.EntitySource, attribSource.Source);

                // Passes the parameter's type and size, whether UtilCommons.IsEmpty judges the
                // value empty, and the value itself.
                m_oDataProvider.AddParameter("@FactParam", attribSource.Type, attribSource.Size,
                    UtilCommons.IsEmpty(attribSource.Value), attribSource.Value);

                var ds = m_oDataProvider.RunQuery(sSql.ToString(), "CHILDENTITIES");

                // The table is found under the name given to RunQuery as its second argument.
                return ds.Tables["CHILDENTITIES"];
            }
        }

        /// <summary>
        /// Returns the child instances for a Single or Multiple relationship (for virtual entities)
        /// </summary>
        /// <param name="attribSource"></param>
        /// <param name="rightEntity"></param>
        /// <param name="bLoadAllAttributes">If set to <c>true</c> selects all attributes.</param>
        /// <returns></returns>
        public DataTable GetChildEntitiesIDsForSingleMultiple(CAttribData attribSource, VirtualEntityMetadata rightEntity, bool bIncludeCacheDate, bool bLoadAllAttributes)
        {
            using (var m_oDataProvider = GetDataProvider())
            {

                //	building query
                StringBuilder sSql = new StringBuilder();
                // Here "*" is prefixed with the key-source table, so "all attributes" means all
                // columns of that table only.
                var keyColumns = (bLoadAllAttributes) ? "*" : rightEntity.KeyColumn;

                // Add bainstancecachedate only when required
                if (bIncludeCacheDate)
                {
                    // With the cache date, BAInstanceCacheDate is read from the key-source table
                    // next to the key columns.
                    sSql.AppendFormat("SELECT {0}.{1},{0}.{2} FROM {0} INNER JOIN {3} ON ", rightEntity.EntityKeySource,keyColumns, "BAInstanceCacheDate", rightEntity.EntitySource);
                }
                else
                {
                    sSql.AppendFormat("SELECT {0}.{1} FROM {0} INNER JOIN {2} ON ", rightEntity.EntityKeySource, keyColumns, rightEntity.EntitySource);

                }

                // The join uses KeyColumn even when "*" was selected. Example: key source "K",
                // source "S", key "id" gives "K.id = S.id".
                sSql.AppendFormat("{0}.{2} = {1}.{2}", rightEntity.EntityKeySource, rightEntity.EntitySource, rightEntity.KeyColumn);
                // The filter compares a column of the entity source, not of the key-source table.
                sSql.AppendFormat(" WHERE {0}.{1} = @FactParam", rightEntity.EntitySource, attribSource.Source);

                m_oDataProvider.AddParameter("@FactParam", attribSource.Type, attribSource.Size,
                    UtilCommons.IsEmpty(attribSource.Value), attribSource.Value);

                var ds = m_oDataProvider.RunQuery(sSql.ToString(), "CHILDENTITIES");

                return ds.Tables["CHILDENTITIES"];
            }
        }



        /// <summary>
        /// Creates a fresh provider on each call; callers own it and dispose it with using.
        /// </summary>
        static Prirenor.DA.IDataProvider GetDataProvider()
        {
            return CDataServiceFactory.getDatabaseFactory().createDataProvider(Configuration);
        }
    } //end class FactDA
}
