/*
 * Filter that adds an inclusive upper bound on a caller-chosen column,
 * JoinTableAlias.JoinColumnAlias, and adds no join. The aliases start null, so they must be set
 * through the setters first.
 */
using System.Globalization;

namespace Prirenor.DataStore.Reports.Filters
{
    class FilterConditionClosedActivities : BaseFilter, IFilter
    {
        private string _dateTo;

        public FilterConditionClosedActivities()
        {
            // Default upper bound, used when no date is given. It is parsed like a caller value.
            _dateTo = "2039123123";
        }
  
        public FilterConditionClosedActivities(string dateTo)
        {
            _dateTo = dateTo;
        }

        public string GetFilterCondition()
        {
            // Example: with alias "t", column "c" and dateTo "0042", the result is " AND t.c <= 42
            // ".
            return string.Format(" AND {1}.{2} <= {0} ", ToDateId(_dateTo), JoinTableAlias, JoinColumnAlias );
        }

        private static string ToDateId(string value)
        {
            // NumberStyles.Integer allows only surrounding whitespace, an optional sign and
            // digits. Anything else throws FormatException, a value past the long range throws
            // OverflowException, and null throws ArgumentNullException. The round trip normalises
            // the text, so "0042" becomes "42".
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
