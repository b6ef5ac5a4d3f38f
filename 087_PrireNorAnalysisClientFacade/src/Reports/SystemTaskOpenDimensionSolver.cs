/*
 * Selects a resolver through the injected ITaskOpenResolverFactory using
 * filterMD.DimensionParam.Guid, lets it fill the template, and returns the filled text.
 */
using Prirenor.Injection.Factories;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    internal class SystemTaskOpenDimensionSolver : IDimensionFilterSolver
    {
        private readonly ITaskOpenResolverFactory _factory;

        public SystemTaskOpenDimensionSolver(ITaskOpenResolverFactory factory)
        {
            _factory = factory;
        }

        public string GetFilter(FilterMD filterMD, string template)
        {
            string clonedTemplate = template.Clone().ToString();

            clonedTemplate = _factory.GetInstance(filterMD.DimensionParam.Guid).GetFilter(filterMD, clonedTemplate);

            return clonedTemplate;
        }
    }
}
