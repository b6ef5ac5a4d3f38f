/*
 * Filter that adds an inclusive upper bound on the fixed column ft.IdFechaSolucion and adds no
 * join. The aliases given to the setters are stored but do not appear in its text.
 */
using System.Globalization;

namespace Prirenor.DataStore.Reports.Filters
{
    class FilterConditionClosedTramites : BaseFilter, IFilter
    {
        private string _dateTo;

        public FilterConditionClosedTramites()
        {
            // Default bound, parsed like a caller value.
            _dateTo = "2039123123";
        }

        public FilterConditionClosedTramites(string dateTo)
        {
            _dateTo = dateTo;
        }

        public string GetFilterCondition()
        {
            // Example: dateTo "0042" yields " AND ft.IdFechaSolucion <= 42 ". If the value is not
            // an integer, parsing throws before any text is built.
            return string.Format(" AND ft.IdFechaSolucion <= {0} ", ToDateId(_dateTo));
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
