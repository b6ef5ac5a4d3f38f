/*
 * Filter that keeps one office name. It joins DimUser on the radicador user column of ft and
 * compares DimUser.Oficina with the name. The constructor sets default aliases, which the setters
 * can replace. A null or empty name turns off both the join and the condition together, so the
 * condition never refers to a table that was not joined.
 */
using System;

namespace Prirenor.DataStore.Reports.Filters
{
    class OficinaFilter : BaseFilter, IFilter
    {
        private string _oficinaName;

        public string OficinaName
        {
            get { return _oficinaName; }
            set { _oficinaName = value; }
        }

        public OficinaFilter(string oficinaName)
        {
            OficinaName = oficinaName;
            JoinTableAlias = "ft";
            JoinColumnAlias = "IdUsuarioRadicador";
        }

        public string GetFilterCondition()
        {
            if (string.IsNullOrEmpty(OficinaName))
            {
                return string.Empty;
            }
            // Single quotes are doubled so the name stays inside the SQL string literal; for
            // example, a'b becomes 'a''b'.
            return string.Format(" AND DimUser.Oficina  = '{0}' ", OficinaName.Replace("'", "''"));
        }

        public string GetFilterJoin()
        {
            if (string.IsNullOrEmpty(OficinaName))
            {
                return string.Empty;
            }
            // The condition refers to DimUser, so this join has to be present whenever the
            // condition is used. Both use the same emptiness test.
            return string.Format(" INNER JOIN DimUser on DimUser.Id = {0}.{1} ", JoinTableAlias, JoinColumnAlias);
        }

        public FilterType GetFilterType()
        {
            return FilterType.Oficina;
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
