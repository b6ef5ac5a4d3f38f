/*
 * Filter that limits ft.IdFechaSolucion to an inclusive range of date ids. The default constructor
 * supplies a wide range, no join is added, and the aliases go unused.
 */
using System.Globalization;

namespace Prirenor.DataStore.Reports.Filters
{
    class FilterSolutionDate : BaseFilter, IFilter
    {
        private string _dateFrom;
        private string _dateTo;

        public FilterSolutionDate()
        {
            // Default range, parsed like caller values.
            _dateFrom = "2000010100";
            _dateTo = "2039123123";
        }

        public FilterSolutionDate(string dateFrom, string dateTo)
        {
            _dateFrom = dateFrom;
            _dateTo = dateTo;
        }

        public string GetFilterCondition()
        {
            // From "3" and to "8" give "  AND ft.IdFechaSolucion >= 3   AND ft.IdFechaSolucion <=
            // 8". The text ends with no space after the upper bound, so whatever is appended next
            // must start with a space.
            return string.Format(
                     "  AND ft.IdFechaSolucion >= {0} " +
                     "  AND ft.IdFechaSolucion <= {1}"
                     , ToDateId(_dateFrom), ToDateId(_dateTo)); 
                     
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
            return FilterType.DateSolution;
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
