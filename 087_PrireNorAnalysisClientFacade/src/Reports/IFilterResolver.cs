/*
 * Applies a single filter definition to a template and returns the resulting text.
 */
namespace PrireNor.Analysis.ClientFacade.Reports
{
    internal interface IFilterResolver
    {
        string ApplyFilter(string template, FilterMD filterMD);
    }
}
