namespace PrireNor.Analysis.ClientFacade
{
    /// <summary>
    /// Parameters a report resolver reads (filters, saved report parameters).
    /// </summary>
    public interface IQueryParams
    {
    }
}
