#region

using System.Collections.Generic;

#endregion

namespace PrireNor.WFES.Query.DA
{
    using System.Text;
    using Prirenor.DA;
    using Prirenor.DA.Defs;
    using PrireNor.EntityManager;

    /// <summary>
    /// Table builder for SQL Server
    /// </summary>
    internal class SqlServerTemporalTableBuilder : TemporalTableBuilderBase
    {
        #region Class Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="configuration">Prirenor configuration object</param>
        public SqlServerTemporalTableBuilder(CConfiguration configuration) : base(configuration)
        {
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Gets a temporal table name
        /// </summary>
        protected override string AdjustTableName(string tableName)
        {
            // The suffix length is 26 minus the name length, so the result is always 26
            // characters; a name of 26 or more characters gets no suffix or a negative length.
            return tableName + TableNameGenerator.GetUniqueKey(26 - tableName.Length);
        }

        /// <summary>
        /// Gets the SQL server script to Create a temporal Table
        /// </summary>
        /// <param name="tableName">Table name to create</param>
        /// <param name="columns">Columns to create</param>
        protected override string CreateTableScript(string tableName, IEnumerable<ITemporalColumn> columns)
        {
            // A provider is opened only to map each column type to the SQL Server type name;
            // nothing is executed here.
            using (var provider = CDatabaseFactory.getDatabaseFactory().createDataProvider(Configuration))
            {
                var builder = new StringBuilder("CREATE TABLE " + tableName + " (");

                var count = 0;
                foreach (var column in columns)
                {
                    // Commas go between columns only; an empty column list yields "CREATE TABLE
                    // name ()", which the database rejects.
                    if (count++ > 0)
                    {
                        builder.Append(",");
                    }
                    var columnName = column.ColumnName;
                    var columnType = provider.GetDBType(column.ColumnType);

                    builder.Append(columnName + " " + columnType);
                }

                builder.Append(")");

                return builder.ToString();
            }
        }

        /// <summary>
        /// Checks if a table exists in database
        /// </summary>
        /// <param name="tableName">Table name to check</param>
        public override bool ExistsTemporalTable(string tableName)
        {
            using (var provider = CDatabaseFactory.getDatabaseFactory().createDataProvider(Configuration))
            {
                // OBJECT_ID returns NULL for a missing object, and COUNT ignores NULL, so the
                // query yields 1 when the table exists and 0 otherwise.
                var result = provider.RunQueryScalar("SELECT COUNT(OBJECT_ID('" + tableName + "'))");

                int intResult;
                // Any unparseable or null result is treated as "table does not exist".
                return result != null && int.TryParse(result.ToString(), out intResult) && intResult == 1;
            }
        }

        /// <summary>
        /// Creates a index in a temporal table
        /// </summary>
        public override void CreateIndex(string tableName, IEnumerable<ITemporalColumn> columns)
        {
            // Create index for cases
            using (var provider = CDatabaseFactory.getDatabaseFactory().createDataProvider(Configuration))
            {
                // The index name is "IX_" plus the table name, so one index per table; a second
                // call on the same table collides on the name.
                var builder = new StringBuilder("CREATE INDEX IX_" + tableName + " ON " + tableName + " (");

                var count = 0;
                foreach (var column in columns)
                {
                    if (count++ > 0)
                    {
                        builder.Append(",");
                    }
                    builder.Append(column.ColumnName);
                }

                builder.Append(")");

                provider.RunQuery(builder.ToString());
            }
        }

        #endregion
    }
}
