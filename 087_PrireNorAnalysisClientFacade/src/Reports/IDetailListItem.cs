/*
 * Builds a detail list model from a condition column name, optionally for a given process id.
 */
namespace PrireNor.Analysis.ClientFacade.Reports
{
    interface IDetailListItem
    {
        DetailListModel GetDetailListTypeClause(string conditionColumnName, int processId);

        DetailListModel GetDetailListTypeClause(string conditionColumnName);
    }
}
