/*
 * Filter that keeps one DimUser.Departamento value. It joins DimUser on the radicador user column
 * of ft, using defaults that the setters can replace. A null or empty name removes both the join
 * and the condition, so neither appears without the other.
 */
using System;

namespace Prirenor.DataStore.Reports.Filters
{
    class RegionalFilter : BaseFilter, IFilter
    {
        private string _regionalName;

        public string RegionalName
        {
            get { return _regionalName; }
            set { _regionalName = value; }
        }

        public RegionalFilter(string regionalName)
        {
            RegionalName = regionalName;
            JoinTableAlias = "ft";
            JoinColumnAlias = "IdUsuarioRadicador";
        }
        public string GetFilterCondition()
        {
            if (string.IsNullOrEmpty(RegionalName))
            {
                return string.Empty;
            }
            // Quotes are doubled so the value stays a single SQL literal; for example, a'b becomes
            // 'a''b'.
            return string.Format(" AND DimUser.Departamento = '{0}' ", RegionalName.Replace("'", "''"));
        }

        public string GetFilterJoin()
        {
            if (string.IsNullOrEmpty(RegionalName))
            {
                return string.Empty;
            }
            // Uses the current aliases, so a setter call made after construction changes which
            // column is joined to DimUser.Id.
            return string.Format(" INNER JOIN DimUser on DimUser.Id = {0}.{1} ", JoinTableAlias, JoinColumnAlias);
        }

        public FilterType GetFilterType()
        {
            return FilterType.Regional;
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
