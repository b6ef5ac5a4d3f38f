namespace Prirenor.Catalog.XPath
{
    using System;
    using Prirenor.DA;
    using Prirenor.MD.Deployment;
    using Prirenor.Catalog.XPath.Parsing.Evaluator;
    using Prirenor.DA.Defs;

    internal static class Util
    {

        /// <summary>
        /// Gets the object's Guid using the int value
        /// </summary>
        /// <param name="db">Database configuration</param>
        /// <param name="tableName">Table's name where is the object</param>
        /// <param name="intColumnName">Column's name for int values</param>
        /// <param name="guidColumnName">Column's name for guid values</param>
        /// <param name="value">Value to search</param>
        /// <returns>Return the Guid of the selected object</returns>
        public static Guid GetObjectID(DA.CConfiguration db, string tableName, string intColumnName, string guidColumnName, int value)
        {
            // The provider is disposed on exit. Only the searched value is bound as a parameter;
            // the table and column names go into the SQL text exactly as given.
            using (var data = GetDataProvider(db))
            {
                // Prepare Sql
                var sql = string.Format("select {0} from {1} where {2} = @value",
                                                                        guidColumnName, //0
                                                                        tableName, //1
                                                                        intColumnName); //2
                data.AddParameter("@value", value);

                // The scalar goes through ToString, so the column must hold text the Guid
                // constructor accepts.
                return new Guid(data.RunQueryScalar(sql).ToString());
            }
        }

        internal static int GetScopeDefinitionId(DA.CConfiguration db, Guid value)
        {
            using (IDataProvider dataProvider = GetDataProvider(db))
            {
                string strSql = @"select idScopeDef from BASCOPEDEF where guidScopeDef = @guidTable";
                // The Guid is bound with an explicit Guid data type, unlike SearchGuid, which
                // binds a string.
                dataProvider.AddParameter("@guidTable", EDataType.Guid, 0, value);

                // Convert.ToInt32 returns 0 for a null scalar but throws on DBNull.
                return Convert.ToInt32(dataProvider.RunQueryScalar(strSql));
            }
        }

        public static void SetEntityConnector(IResolvePersistence resolvePersistence, DA.CConfiguration dbConfig)
        {
            // This sets a static connector, so the choice applies to every later evaluation in the
            // process, not just this caller.
            if (resolvePersistence.IsUpgrading)
            {
                XpathEvaluatorExtension.EntityConnector = EntityConnectorUpgrader.GetInstance(dbConfig);
            }
            else
            {
                XpathEvaluatorExtension.EntityConnector = new EntityConnector();
            }
        }

        /// <summary>
        /// Gets the data provider.
        /// </summary>
        /// <param name="dbConfiguration">The db configuration.</param>
        /// <returns>A CDataProvider instance configured using <paramref name="dbConfiguration"/></returns>
        private static IDataProvider GetDataProvider(DA.CConfiguration dbConfiguration)
        {
            // A missing factory or provider is reported as NullReferenceException with a message,
            // not as a null return.
            IDataServiceFactory dbFactory = CDataServiceFactory.getDatabaseFactory();
            if (dbFactory == null)
            {
                throw new System.NullReferenceException("Error getting data service factory");
            }

            IDataProvider dataProvider = dbFactory.createDataProvider(dbConfiguration);
            if (dataProvider == null)
            {
                throw new NullReferenceException("Error creating dataProvider");
            }

            return dataProvider;
        }
    }
}
