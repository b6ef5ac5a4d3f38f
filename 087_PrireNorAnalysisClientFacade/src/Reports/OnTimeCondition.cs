/*
 * Builds an SQL fragment and its parameters for the on-time list: rows whose given date column is
 * at or after both now and now plus the minutes read from the date-column service. The fragment
 * starts with AND so it can be appended to a WHERE clause, and the column name goes into the SQL
 * text as given.
 */
using System;
using System.Collections.Generic;
using Prirenor.DA.Defs;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    internal class OnTimeCondition : IDetailListItem
    {
        private readonly IDateColumnPkiServices _pkiServices;

        public OnTimeCondition(IDateColumnPkiServices pkiServices)
        {
            _pkiServices = pkiServices;
        }

        /// <summary>
        /// Both bounds use &gt;=, so the later one decides. At 10:00 with 60 minutes, only columns
        /// at 11:00 or later match, which are the future dates beyond the at-risk window; with a
        /// negative minute count, now is the deciding bound.
        /// </summary>
        public DetailListModel GetDetailListTypeClause(string conditionColumnName, int processId)
        {
            var detailListClause = $" AND {conditionColumnName} >= @dateToday AND {conditionColumnName} >= @dateRiskLimit ";
            var detailListParams = new List<QueryParam>
            {
                new QueryParam("@dateToday", EDataType.DateTime, 8, DateTime.Now),
                new QueryParam("@dateRiskLimit", EDataType.DateTime, 8, DateTime.Now.AddMinutes(_pkiServices.GetMinutesToAdd(processId)))
            };

            return new DetailListModel()
            {
                Clause = detailListClause,
                Params = detailListParams
            };
        }

        /// <summary>
        /// As above, but the minute count is requested with -1 in place of a process id.
        /// </summary>
        public DetailListModel GetDetailListTypeClause(string conditionColumnName)
        {
            var detailListClause = $" AND {conditionColumnName} >= @dateToday AND {conditionColumnName} >= @dateRiskLimit ";
            var detailListParams = new List<QueryParam>
            {
                new QueryParam("@dateToday", EDataType.DateTime, 8, DateTime.Now),
                new QueryParam("@dateRiskLimit", EDataType.DateTime, 8, DateTime.Now.AddMinutes(_pkiServices.GetMinutesToAdd(-1)))
            };

            return new DetailListModel()
            {
                Clause = detailListClause,
                Params = detailListParams
            };
        }
    }
}
