/*
 * Produces a filter string by applying a filter definition to a template.
 */
namespace PrireNor.Analysis.ClientFacade.Reports
{
    interface IDimensionFilterSolver
    {
        string GetFilter(FilterMD filterMD, string template);
    }
}
