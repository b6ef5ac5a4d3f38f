/*
 * Passes the filter request to a resolver that the injected factory picks by
 * filterMD.DimensionParam.Guid, and returns that resolver's result.
 */
using Prirenor.Injection.Factories;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    internal class SystemTaskClosedDimensionSolver : IDimensionFilterSolver
    {
        private readonly ITaskClosedResolverFactory _factory;

        public SystemTaskClosedDimensionSolver(ITaskClosedResolverFactory factory)
        {
            _factory = factory;
        }

        public string GetFilter(FilterMD filterMD, string template)
        {
            // Strings are immutable, so the caller's template is never changed here whatever the
            // resolver does.
            string clonedTemplate = template.Clone().ToString();
            clonedTemplate = _factory.GetInstance(filterMD.DimensionParam.Guid).GetFilter(filterMD, clonedTemplate);
            return clonedTemplate;
        }
    }
}
