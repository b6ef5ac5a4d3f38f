using System.Collections.Generic;
using System.Text;
using PrireNor.Web.Interfaces.QueryEngine.Model;
using Prirenor.DA;
using Prirenor.UtilCommon;

namespace PrireNor.WFES.Query.DA
{
    /// <summary>
    /// Provides properties and methods to be inherit by components that creates
    /// temporal tables for every query executed by Query Analyzer.
    /// </summary>
    internal abstract class TemporalTableBuilderBase : ITemporalTableBuilder
    {
        #region Fields

        /// <summary>
        /// Shared by derived builders to open their own providers for every operation.
        /// </summary>
        protected readonly CConfiguration Configuration;


        #endregion

        #region Protected Methods

        /// <summary>
        /// Adjusts the temporal table name
        /// </summary>
        protected abstract string AdjustTableName(string tableName);

        /// <summary>
        /// Generates the detailed data table creator script
        /// </summary>
        /// <param name="tableName">table name</param>
        /// <param name="columns">columns to create</param>
        /// <returns>string with the script</returns>
        protected abstract string CreateTableScript(string tableName, IEnumerable<ITemporalColumn> columns);

        /// <summary>
        /// Checks whether a temporal table exists or not
        /// </summary>
        /// <param name="tableName">table name</param>
        /// <returns>boolean indicating whether exists or not</returns>
        public abstract bool ExistsTemporalTable(string tableName);

        /// <summary>
        /// Creates an index for temporal table
        /// </summary>
        /// <param name="casesTableName">table name</param>
        /// <param name="casesColumns">the columns</param>
        public abstract void CreateIndex(string casesTableName, IEnumerable<ITemporalColumn> casesColumns);

        #endregion

        #region Constructor

        protected TemporalTableBuilderBase(CConfiguration configuration)
        {
            Configuration = configuration;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Creates the detailed data temporal tables when those tables don't exists
        /// </summary>
        /// <returns>The table name</returns>
        public string CreateTableWhenNecessary(string tableName, IEnumerable<ITemporalColumn> columns)
        {
            // The name is adjusted before the existence check, so the returned name, not the
            // input, must be used for inserts, indexes and drops.
            tableName = AdjustTableName(tableName);

            // Create cases table
            if (!ExistsTemporalTable(tableName))
            {
                CreateTemporalTable(tableName, columns);
            }

            return tableName;
        }

        /// <summary>
        /// Inserts data for the given query to a temporal table
        /// </summary>
        /// <param name="tableName">table name</param>
        /// <param name="columns">table columns</param>
        /// <param name="subquery">the sql query</param>
        /// <param name="parameters">the params</param>
        public void InsertDataFromSubquery(string tableName, IEnumerable<ITemporalColumn> columns, string subquery, IList<SQLQueryParam> parameters)
        {
            // Generate the query adding parameters
            var sb = new StringBuilder("INSERT INTO " + tableName + " (");

            // Add columns
            var count = 0;
            foreach (var column in columns)
            {
                if (count++ > 0)
                {
                    sb.Append(",");
                }
                sb.Append(column.ColumnName);
            }

            sb.Append(") ");

            // Execute the query
            using (var provider = CDatabaseFactory.getDatabaseFactory().createDataProvider(Configuration))
            {
                // The column list is followed directly by the caller's SELECT; its column count
                // and order must match the list.
                var query = sb + subquery;

                for (var i = 0; i < parameters.Count; i++)
                {
                    var parameter = parameters[i];
                    // Parameters are named by their list position, @QP0, @QP1, ...; only those
                    // that appear in the query text are bound.
                    if (query.IndexOf("@QP" + i) == -1)
                        continue;

                    if (!UtilCommons.IsNull(parameter.oValue))
                    {
                        provider.AddParameter("@QP" + i, parameter.eDataType, parameter.iMaxLength, parameter.oValue);
                    }
                    else
                    {
                        // Null values go through the overload with the extra flag, which marks the
                        // parameter as nullable.
                        provider.AddParameter("@QP" + i, parameter.eDataType, parameter.iMaxLength, true, parameter.oValue);
                    }
                }
                provider.RunQuery(query);
            }
        }

        /// <summary>
        /// Deletes a temporal table
        /// </summary>
        /// <param name="tableName">name of table to delete</param>
        public void DeleteTemporalTable(string tableName)
        {
            using (var provider = CDatabaseFactory.getDatabaseFactory().createDataProvider(Configuration))
            {
                // Table names are concatenated into the SQL text; callers must pass names produced
                // by CreateTableWhenNecessary.
                provider.RunQuery("DROP TABLE " + tableName);
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Creates the temporal tables that contains the detailed information of the cases
        /// </summary>
        private void CreateTemporalTable(string tableName, IEnumerable<ITemporalColumn> columns)
        {
            using (var provider = CDatabaseFactory.getDatabaseFactory().createDataProvider(Configuration))
            {
                // Generate the create table script based on provider type (Sql server or Oracle)
                var sql = CreateTableScript(tableName, columns);

                provider.RunQuery(sql);
            }
        }

        #endregion
    }
}
