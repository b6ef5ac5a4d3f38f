/*
 * Report filter kinds, and the filter contract that yields condition and join text, reports its
 * kind, and takes table and column aliases for the join.
 */
namespace Prirenor.DataStore.Reports.Filters
{
    public enum FilterType
    {
        DateCreation,
        DateSolution,
        DateConditionClosed,
        DateConditionOpen,
        Oficina,
        Regional
    }

    internal interface IFilter
    {
        string GetFilterCondition();

        string GetFilterJoin();

        FilterType GetFilterType();

        void SetJoinTableAlias(string tableAlias);

        void SetJoinColumnAlias(string columnAlias);
    }
}
