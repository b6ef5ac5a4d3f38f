/*
 * Filter that limits a caller-chosen alias.column to an inclusive range of date ids, with no join.
 * Both aliases start null and must be set through the setters before the condition is built.
 */
using System.Globalization;

namespace Prirenor.DataStore.Reports.Filters
{
    class FilterSolutionDateActivity : BaseFilter, IFilter
    {
        private string _dateFrom;
        private string _dateTo;

        public FilterSolutionDateActivity()
        {
            // Default range, parsed like caller values.
            _dateFrom = "2000010100";
            _dateTo = "2039123123";
        }

        public FilterSolutionDateActivity(string dateFrom, string dateTo)
        {
            _dateFrom = dateFrom;
            _dateTo = dateTo;
        }

        public string GetFilterCondition()
        {
            // Slots 0 and 1 hold the parsed bounds and slots 2 and 3 the aliases. Example: alias
            // "t", column "c" and the range 3 to 8 give "  AND t.c >= 3   AND t.c <= 8". There is
            // no trailing space, so the next appended text needs a leading one.
            return string.Format(
                     "  AND {2}.{3} >= {0} " +
                     "  AND {2}.{3} <= {1}"
                     ,new object[]{ ToDateId(_dateFrom), ToDateId(_dateTo),JoinTableAlias,JoinColumnAlias}); 
                     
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
