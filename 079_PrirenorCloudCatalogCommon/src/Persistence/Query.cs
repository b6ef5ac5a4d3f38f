namespace Prirenor.Cloud.Catalog.Common.Persistence
{
    /// <summary>
    /// This object represents a Query that is composed by its text
    /// </summary>
    public class Query
    {
        #region Properties

        /// <summary>
        /// Sql statement to be executed according to the query type
        /// </summary>
        public string Sql { get; set; }

        /// <summary>
        /// CQL text the Sql was parsed from, when it came from a CQL query
        /// </summary>
        public string Cql { get; set; }

        #endregion
    }
}
