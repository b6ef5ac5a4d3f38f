/*
 * Filter that yields an OR clause on the fixed column ft.IdFechaSolucion, true for rows solved
 * after the date id. It adds no join and ignores the aliases.
 */
using System.Globalization;

namespace Prirenor.DataStore.Reports.Filters
{
    class FilterConditionOpenTramites : BaseFilter, IFilter
    {
        private string _dateTo;

        public FilterConditionOpenTramites()
        {
            // Default bound, parsed like a caller value.
            _dateTo = "2039123123";
        }

        public FilterConditionOpenTramites(string dateTo)
        {
            _dateTo = dateTo;
        }

        public string GetFilterCondition()
        {
            // Example: dateTo "0042" gives " OR ft.IdFechaSolucion > 42 ". The OR widens the
            // preceding test, so it only narrows anything when it is grouped in parentheses with
            // the test it extends.
            return string.Format(" OR ft.IdFechaSolucion > {0} ", ToDateId(_dateTo));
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
            return FilterType.DateConditionOpen;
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
