/*
 * Filter that yields an OR clause, true for rows whose caller-chosen alias.column is later than
 * the date id. It adds no join, and the aliases must be set through the setters before the
 * condition is built.
 */
using System.Globalization;

namespace Prirenor.DataStore.Reports.Filters
{
    class FilterConditionOpenActivities : BaseFilter, IFilter
    {
        private string _dateTo;

        public FilterConditionOpenActivities()
        {
            // Default bound, parsed like a caller value.
            _dateTo = "2039123123";
        }
  
        public FilterConditionOpenActivities(string dateTo)
        {
            _dateTo = dateTo;
        }

        public string GetFilterCondition()
        {
            // Starts with OR rather than AND, so it widens whatever condition comes before it.
            // Example: alias "t", column "c" and dateTo "7" give " OR t.c > 7 ".
            return string.Format(" OR {1}.{2} > {0} " , ToDateId(_dateTo), JoinTableAlias, JoinColumnAlias);
        }

        private static string ToDateId(string value)
        {
            return long.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
        }

        public string GetFilterJoin()
        {
            return string.Empty;
        }

        public FilterType GetFilterType()
        {
            return FilterType.DateConditionClosed;
        }

        public void SetJoinTableAlias(string tableAlias)
        {
            this.JoinTableAlias = tableAlias;
        }

        public void SetJoinColumnAlias(string columnAlias)
        {
            this.JoinColumnAlias = columnAlias;
        }
    }
}
