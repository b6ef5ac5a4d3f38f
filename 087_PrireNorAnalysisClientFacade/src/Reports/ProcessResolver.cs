namespace PrireNor.Analysis.ClientFacade.Reports
{
    /// <summary>
    /// Complements the base extractor to resolve a dimension filter
    /// Implements Chain of Responsibility Pattern
    /// </summary>
    internal class ProcessResolver : IFilterResolver
    {
        /// <summary>
        /// Returns the solver for each dimension type used in process filters.
        /// </summary>
        private readonly IProcessResolverFactory _factory;

        public ProcessResolver(IProcessResolverFactory factory)
        {
            _factory = factory;
        }

        public string ApplyFilter(string template, FilterMD filterMD)
        {
            // The whole result depends on the instance the factory returns for
            // DimensionParam.Type.
            return _factory.GetInstance(filterMD.DimensionParam.Type).GetFilter(filterMD, template);
        }
    }
}
