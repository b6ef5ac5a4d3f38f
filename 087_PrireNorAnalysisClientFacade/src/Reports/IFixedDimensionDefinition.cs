/*
 * Converts a DataTable into the item values of a fixed dimension.
 */
using System.Collections.Generic;
using System.Data;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    internal interface IFixedDimensionDefinition
    {
        List<DimensionItemValue> GetModel(DataTable data);
    }
}
