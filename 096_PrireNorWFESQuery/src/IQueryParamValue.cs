namespace PrireNor.WFES.Query
{
    /// <summary>
    /// Marks a value that a query parameter can hold besides a plain value (CFilterRange, CFilterReport, FilterFavorites).
    /// </summary>
    public interface IQueryParamValue
    {
    }
}
