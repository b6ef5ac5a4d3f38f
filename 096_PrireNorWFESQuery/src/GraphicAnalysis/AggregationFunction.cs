namespace PrireNor.WFES.Query.GraphicAnalysis
{
    /// <summary>
    /// Enumeration for aggregation functions
    /// </summary>
    public enum AggregationFunction
    {
        sum = 1,
        avg = 2,
        count = 3,
        max = 4,
        min = 5
    }
}
