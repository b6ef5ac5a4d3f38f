/*
 * Applies a list of dimension filters of a given type to a template and returns the resulting
 * text.
 */
using System.Collections.Generic;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    internal interface IFilterDimensionManager
    {
        string ApplyFilters(string template, string type, List<FilterMD> filtersTest);
    }
}
