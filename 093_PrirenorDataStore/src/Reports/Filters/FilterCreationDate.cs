/*
 * Filter that limits ft.IdFechaCreacion to an inclusive range of date ids using two AND clauses.
 * The default constructor supplies a wide default range, and no join is added.
 */
using System.Globalization;

namespace Prirenor.DataStore.Reports.Filters
{
    class FilterCreationDate : BaseFilter, IFilter
    {
        private string _dateFrom;
        private string _dateTo;

        public FilterCreationDate()
        {
            // Defaults used when no range is given. Both go through the same integer parsing as
            // caller values.
            _dateFrom = "2000010100";
            _dateTo = "2039123123";
        }

        public FilterCreationDate(string dateFrom, string dateTo)
        {
            _dateFrom = dateFrom;
            _dateTo = dateTo;
        }

        public string GetFilterCondition()
        {
            // Both bounds are inclusive. From "10" and to "20" give "  AND ft.IdFechaCreacion >=
            // 10   AND ft.IdFechaCreacion <= 20 ". The order of the bounds is not checked, so a
            // from value above the to value matches no row.
            return string.Format(
                     "  AND ft.IdFechaCreacion >= {0} " +
                     "  AND ft.IdFechaCreacion <= {1} "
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
