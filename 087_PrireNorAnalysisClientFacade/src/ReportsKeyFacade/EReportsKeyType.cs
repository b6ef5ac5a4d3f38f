namespace PrireNor.Analysis.ClientFacade.ReportsKeyFacade
{
    /// <summary>
    /// This enum is responsible to define the type of the report key.
    /// </summary>
    public enum EReportsKeyType
    {
        /// <summary>
        /// Relational SQL queries
        /// </summary>
        Relational,

        /// <summary>
        ///  Inline DataMart SQL Queries
        /// </summary>
        InlineDataMart
    }
}
