namespace PrireNor.Analysis.ClientFacade.Reports
{
    /// <summary>
    /// Complements the base extractor to resolve a TaskOpen dimension filter
    /// Implements Chain of Responsibility Pattern
    /// </summary>
    internal class TaskOpenResolver : IFilterResolver
    {
        /// <summary>
        /// Chooses the solver by dimension type; the factory's behaviour for an unknown type
        /// decides what happens then.
        /// </summary>
        private readonly ITaskOpenResolverFactory _factory;

        public TaskOpenResolver(ITaskOpenResolverFactory factory)
        {
            _factory = factory;
        }

        public string ApplyFilter(string template, FilterMD filterMD)
        {
            // The template is returned with this dimension's SQL appended at its placeholders.
            return _factory.GetInstance(filterMD.DimensionParam.Type).GetFilter(filterMD, template);
        }
    }
}
