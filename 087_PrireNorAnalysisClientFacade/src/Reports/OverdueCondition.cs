/*
 * Produces a SQL condition fragment that keeps rows whose named column is earlier than the current
 * moment, passed as the @dateToday parameter. Both overloads return the same fragment and
 * parameter, and processId is not used.
 */
#region

using System;
using System.Collections.Generic;
using Prirenor.DA.Defs;

#endregion

namespace PrireNor.Analysis.ClientFacade.Reports
{
    internal class OverdueCondition : IDetailListItem
    {
        public DetailListModel GetDetailListTypeClause(string conditionColumnName, int processId)
        {
            // The column name is placed into the text, while the time is sent as a parameter. For
            // example, "dDeadline" gives " AND dDeadline < @dateToday ". DateTime.Now includes the
            // time of day, so a value from earlier today also matches.
            string clause = string.Format(" AND {0} < @dateToday ", conditionColumnName);

            var parsms = new List<QueryParam>
            {
                new QueryParam("@dateToday", EDataType.DateTime, 8, DateTime.Now)
            };

            return new DetailListModel { Clause = clause, Params = parsms };
        }

        public DetailListModel GetDetailListTypeClause(string conditionColumnName)
        {
            string clause = string.Format(" AND {0} < @dateToday ", conditionColumnName);
            var parsms = new List<QueryParam>
            {
                new QueryParam("@dateToday", EDataType.DateTime, 8, DateTime.Now)
            };

            return new DetailListModel { Clause = clause, Params = parsms };
        }
    }
}
