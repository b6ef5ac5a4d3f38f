using System;
using PrireNor.PL.Entities;
using Vision.DA;
using Vision.Defs;

namespace Prirenor.MD.Services
{
    /// <summary>
    /// Converts metadata identifiers between their integer and unique-id columns. Each call opens
    /// its own data provider and disposes it before returning.
    /// </summary>
    public static class Util
    {
        /// <summary>
        /// Transforms a metadata int identifier to guid identifier, throwing an exception 
        /// if cannot realize conversion
        /// </summary>
        /// <param name="tableName">The table name to query.</param>
        /// <param name="intColumnName">Name of the column which has the integer identifier.</param>
        /// <param name="guidColumnName">Name of the column which has the unique identifier.</param>
        /// <param name="value">The value int id</param>
        public static Guid GetObjectID(CConfiguration db, string tableName, string intColumnName, string guidColumnName, int value)
        {
            // The provider is disposed by the using block even when the query or the Guid parse
            // throws.
            using (IDataProvider dataProvider = GetDataProvider(db))
            {
                // The int value is formatted into the text as plain digits. The table and column
                // names are inserted exactly as passed.
                string viewName = string.Format("select {0} from {1} where {2} = {3}", guidColumnName, tableName, intColumnName, value);

                // A single scalar is read: the unique-id column of the first row the provider
                // returns.
                object scalarData = dataProvider.RunQueryScalar(viewName);
                // A null scalar makes ToString throw. Text that is not in a Guid format makes the
                // Guid constructor throw FormatException. Either way the caller gets an exception,
                // never Guid.Empty.
                Guid id = new Guid(scalarData.ToString());
                return id;
            }
        }

        /// <summary>
        /// As GetObjectID, for a bigint identifier (017's ProcessEngineManager: work items).
        /// </summary>
        public static Guid GetObjectID(CConfiguration db, string tableName, string intColumnName, string guidColumnName, long value)
        {
            using (IDataProvider dataProvider = GetDataProvider(db))
            {
                string viewName = string.Format("select {0} from {1} where {2} = {3}", guidColumnName, tableName, intColumnName, value);
                object scalarData = dataProvider.RunQueryScalar(viewName);
                return new Guid(scalarData.ToString());
            }
        }

        /// <summary>
        /// Reverse of GetObjectID: looks up the integer id for a unique id, binding the Guid as a
        /// query parameter.
        /// </summary>
        public static int GetObjectCompatibilityID(CConfiguration db, string tableName, string intColumnName, string guidColumnName, Guid value)
        {
            using (IDataProvider dataProvider = GetDataProvider(db))
            {
                // The parameter name here must match the one registered on the next line.
                string sqlQuery = string.Format("select {0} from {1} where {2} = @guidTable", intColumnName, tableName, guidColumnName);
                // The parameter must be added before RunQueryScalar, because the query is built to
                // reference it.
                dataProvider.AddParameter("@guidTable", EDataType.Guid, 0, value);

                // Convert.ToInt32 turns a null scalar into 0, so 0 can come back for a missing row
                // instead of an exception.
                int scalarData = Convert.ToInt32(dataProvider.RunQueryScalar(sqlQuery));
                return scalarData;
            }
        }

        /// <summary>
        /// As GetObjectCompatibilityID, for tables whose integer id is a bigint (work items: 017's
        /// ProcessEngineManager).
        /// </summary>
        public static long GetObjectCompatibilityIDLong(CConfiguration db, string tableName, string intColumnName, string guidColumnName, Guid value)
        {
            using (IDataProvider dataProvider = GetDataProvider(db))
            {
                string sqlQuery = string.Format("select {0} from {1} where {2} = @guidTable", intColumnName, tableName, guidColumnName);
                dataProvider.AddParameter("@guidTable", EDataType.Guid, 0, value);

                return Convert.ToInt64(dataProvider.RunQueryScalar(sqlQuery));
            }
        }

        /// <summary>
        /// Reads an integer column of the row whose bigint id column has the value (017's
        /// ProcessEngineManager: the case of a work item); 0 when there is no such row.
        /// </summary>
        public static int GetObjectID(CConfiguration db, long value, string tableName, string idColumnName, string resultColumnName)
        {
            using (IDataProvider dataProvider = GetDataProvider(db))
            {
                string sqlQuery = string.Format("select {0} from {1} where {2} = @idTable", resultColumnName, tableName, idColumnName);
                dataProvider.AddParameter("@idTable", EDataType.BigInt, 0, value);

                return Convert.ToInt32(dataProvider.RunQueryScalar(sqlQuery));
            }
        }

        /// <summary>
        /// Creates the data provider
        /// </summary>
        private static IDataProvider GetDataProvider(CConfiguration dbConfiguration)
        {
            // Gets the data service factory
            IDataServiceFactory dsf = CDataServiceFactory.getDatabaseFactory();
            // Raised as NullReferenceException so callers see the factory failure here rather than
            // on first use.
            if (dsf == null)
            {
                throw new NullReferenceException("Error getting data service factory");
            }

            // Get the necessary IDataProvider object to perform the operation
            IDataProvider dp = dsf.createDataProvider(dbConfiguration);

            // Same check for the provider the factory creates from the given configuration.
            if (dp == null)
            {
                throw new NullReferenceException("Error creating dataProvider");
            }
            return dp;
        }
    }
}
