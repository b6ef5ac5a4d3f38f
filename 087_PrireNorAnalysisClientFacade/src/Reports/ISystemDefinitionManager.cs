/*
 * For a dimension identified by guid, builds query text for a user and maps a DataTable to item
 * values.
 */
using System.Collections.Generic;
using System.Data;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    internal interface ISystemDefinitionManager
    {
        string GetQuery(string dimensionGuid, int userId, string query);
        List<DimensionItemValue> GetModel(string dimensionGuid, DataTable data);
    }
}
