using System.Data;
using PrireNor.EntityManager.DA.EntityDACache.Util;
using Prirenor.Injection;
using Prirenor.DA;
using Prirenor.DA.Defs;

namespace PrireNor.EntityManager.DA.EntityDACache.Implementation
{
    /// <summary>
    /// An instance of IDatabaseDataProvider that does not implement any cache. Each method call runs a
    /// new query to the database server.
    /// </summary>
    internal class UncachedDatabaseDataProvider : IDatabaseDataProvider
    {
        private CConfiguration _databaseConfiguration;

        internal UncachedDatabaseDataProvider(CConfiguration databaseConfiguration)
        {
            _databaseConfiguration = databaseConfiguration;
        }

        #region IDatabaseDataProvider Members

        /// <summary>
        /// Returns the source type and replication attributes of an entity, based on its id
        /// </summary>
        /// <param name="entityId">Entity id</param>
        public DataRow GetEntitySourceTypeRow(int entityId)
        {
            string entityIdParameterNameSourceType;
            string sqlQuerySourceType = SqlQueryProvider.GetOneEntitySourceTypeSql(out entityIdParameterNameSourceType);
            // Rows[0] throws when no entity has this id.
            return GetEntityTableAux(sqlQuerySourceType, entityId, entityIdParameterNameSourceType, "ENTITYTYPE").Rows[0];
        }

        /// <summary>
        /// Returns the entity metadata, optionally including its extended metadata columns
        /// </summary>
        /// <param name="entityId">Entity id</param>
        public DataTable GetEntityMetadataTable(int entityId, bool includeMetadata)
        {
            string entityIdParameterName;
            string sqlQuery = SqlQueryProvider.GetOneEntityMetadataSql(includeMetadata, out entityIdParameterName);
            return GetEntityTableAux(sqlQuery, entityId, entityIdParameterName, "ENTITYDATA");
        }

        /// <summary>
        /// Returns the attributes that form the business key of the entity
        /// </summary>
        /// <param name="entityId">Entity id</param>
        public DataTable GetEntityBusinessKeyAttributesTable(int entityId)
        {
            string entityIdParameterName;
            string sqlQuery = 
                SqlQueryProvider.GetOneEntityBusinessKeyAttributesSql(ContainsDeletedColumn("ENTITYBIZKEY"), out entityIdParameterName);
            return GetEntityTableAux(sqlQuery, entityId, entityIdParameterName, "ENTITYBIZKEY");
        }

        /// <summary>
        /// Returns the id of an entity given its name
        /// </summary>
        /// <param name="entityName">Entity name</param>
        public int GetEntityId(string entityName)
        {
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(_databaseConfiguration))
            {
               string entityNameParameterName;
               string sqlEntityName = SqlQueryProvider.GetOneEntityNameSql(out entityNameParameterName);
               // Upper-cased to match upper(entName) in the query; the parameter length of 50
               // applies to the name.
               string entityNameParameterValue = entityName.ToUpper();
               dataProvider.AddParameter(entityNameParameterName, EDataType.Text, 50, entityNameParameterValue);

                //Run query and retrieve results
                object scalarResult = dataProvider.RunQueryScalar(sqlEntityName)
                    ?? GetEntityIdByEntSrc(dataProvider, entityNameParameterValue);

                // Returns -1 when neither the name nor the source matched.
                return scalarResult != null ? int.Parse(scalarResult.ToString()) : -1;
            }
        }

        private object GetEntityIdByEntSrc(IDataProvider dataProvider, string entSrc)
        {
            // Cleared so the entity name parameter is not sent with the source query.
            dataProvider.ClearParameters();

            string entSrcParameterName;
            string sqlEntityName = SqlQueryProvider.GetOneEntitySourceSql(out entSrcParameterName);
            dataProvider.AddParameter(entSrcParameterName, EDataType.Text, 50, entSrc);

            return dataProvider.RunQueryScalar(sqlEntityName);
        }

        #endregion

        private DataTable GetEntityTableAux(string sql, int entityId, string entityIdParameterName, string tableName)
        {
            IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(_databaseConfiguration);
            dataProvider.AddParameter(entityIdParameterName, EDataType.Int, 0, entityId);

            return dataProvider.RunQuery(sql, tableName).Tables[0];
        }

        /// <summary>
        /// Checks the column catalogue view so the business key query can filter on DELETED only
        /// where that column exists. This runs a query on every business key lookup.
        /// </summary>
        private bool ContainsDeletedColumn(string tableName)
        {
            const string deletedColumnName = "DELETED";
            var sql = "select count(1) from VWBA_SYNC_ALLCOLUMNS WHERE TABLE_NAME = @tableName AND COLUMN_NAME = '" + deletedColumnName + "'";
            var databaseProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(_databaseConfiguration);
            databaseProvider.AddParameter("@tableName", EDataType.Text, 50, tableName);
            var result = databaseProvider.RunQueryScalar(sql);

            return System.Convert.ToInt32(result) > 0 ? true : false;
        }
    }
}
