namespace PrireNor.PL.PersistenceEngine
{
    /// <summary>
    /// Aggregate function applied to the selected columns of a query.
    /// </summary>
    public enum EAggregateFunction
    {
        Count = 0,
        Sum = 1,
        Maximum = 2,
        Average = 3,
        Minimum = 4,
        /// <summary>
        /// None passes the selected columns through without an aggregate.
        /// </summary>
        None = 5
    }
}
