/*
 * Handles system dimensions for process queries by passing the work to a process solver chosen by
 * the filter's dimension GUID. It returns the template as that solver rewrote it.
 */
namespace PrireNor.Analysis.ClientFacade.Reports
{
    internal class SystemProcessDimensionSolver : IDimensionFilterSolver
    {
        private readonly IProcessResolverFactory _factory;

        public SystemProcessDimensionSolver(IProcessResolverFactory factory)
        {
            _factory = factory;
        }

        public string GetFilter(FilterMD filterMD, string template)
        {
            string filter = template.Clone().ToString();
            // The dimension parameter's Guid string is used as the factory key, so it must exactly
            // match one of the keys bound in the process resolver factory.
            filter = _factory.GetInstance(filterMD.DimensionParam.Guid).GetFilter(filterMD, filter);
            return filter;
        }
    }
}
