/*
 * Turns a query template into a filtered query by applying each dimension filter in turn. The type
 * string (for example "process", "taskOpen" or "taskClosed") picks the resolver from the injected
 * factory, and each filter's output becomes the input of the next one.
 */
using System.Collections.Generic;
using Prirenor.Injection.Attributes;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    internal class FilterDimensionManager : IFilterDimensionManager
    {
        private readonly IFilterResolverFactory _facadeFactory;

        public FilterDimensionManager(IFilterResolverFactory facadeFactory)
        {
            _facadeFactory = facadeFactory;
        }

        public string ApplyFilters(string template, string type, List<FilterMD> filtersMD)
        {
            string serverQuery = template;
            // Filters are applied in list order, and each one builds on the text returned by the
            // previous one. An empty list returns the template unchanged; a null list throws.
            foreach (FilterMD filterMD in filtersMD)
            {
                // The resolver is looked up again for every filter, even though the type stays the
                // same for the whole loop.
                serverQuery = _facadeFactory.GetInstance(type).ApplyFilter(serverQuery, filterMD);
            }

            return serverQuery;
        }
    }
}
