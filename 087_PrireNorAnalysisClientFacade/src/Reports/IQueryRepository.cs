namespace PrireNor.Analysis.ClientFacade.Reports
{
    /// <summary>
    /// Holder of the shared SQL fragments of the reports (see QueryRepository).
    /// </summary>
    internal interface IQueryRepository
    {
    }
}
