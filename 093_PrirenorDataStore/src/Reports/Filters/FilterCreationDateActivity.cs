/*
 * Filter that limits a caller-chosen alias.column to an inclusive range of date ids, with no join.
 * The constructors leave both aliases null, so the setters must run before GetFilterCondition.
 */
using System.Globalization;

namespace Prirenor.DataStore.Reports.Filters
{
    class FilterCreationDateActivity : BaseFilter, IFilter
    {
        private string _dateFrom;
        private string _dateTo;

        public FilterCreationDateActivity()
        {
            // Default range, parsed like caller values.
            _dateFrom = "2000010100";
            _dateTo = "2039123123";
        }

        public FilterCreationDateActivity(string dateFrom, string dateTo)
        {
            _dateFrom = dateFrom;
            _dateTo = dateTo;
        }

        public string GetFilterCondition()
        {
            // The arguments go in an object array. Slots 0 and 1 hold the parsed bounds and slots
            // 2 and 3 the aliases, so each alias appears twice. Example: alias "t", column "c" and
            // the range 5 to 9 give "  AND t.c >= 5   AND t.c <= 9 ".
            return string.Format(
                     "  AND {2}.{3} >= {0} " +
                     "  AND {2}.{3} <= {1} "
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
            return FilterType.DateCreation;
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
