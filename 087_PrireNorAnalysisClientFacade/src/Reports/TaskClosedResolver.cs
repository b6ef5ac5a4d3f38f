using Prirenor.Injection.Attributes;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    /// <summary>
    /// Handles the resolution of the closed tasks that involve custom dimensions.
    /// Currently only Position dimension supported.
    /// </summary>
    internal class TaskClosedResolver : IFilterResolver
    {
        /// <summary>
        /// Factory that returns the closed-task solver for a dimension type.
        /// </summary>
        private readonly ITaskClosedResolverFactory _factory;

        public TaskClosedResolver(ITaskClosedResolverFactory factory)
        {
            _factory = factory;
        }

        public string ApplyFilter(string template, FilterMD filterMD)
        {
            // Hands the template and filter to the solver chosen for the dimension type and
            // returns the extended template.
            return _factory.GetInstance(filterMD.DimensionParam.Type).GetFilter(filterMD, template);
        }
    }
}
