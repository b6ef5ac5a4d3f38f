/*
 * Builds an SQL fragment and its parameters that keep only rows whose given date column lies in
 * the at-risk window, from now up to now plus a number of minutes read from the date-column
 * service. The fragment starts with AND so it can be appended to an existing WHERE clause, and its
 * parameters must be added to the same command.
 */
using System;
using System.Collections.Generic;
using Prirenor.DA.Defs;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    internal class OnRiskCondition : IDetailListItem
    {
        private readonly IDateColumnPkiServices _pkiServices;

        public OnRiskCondition(IDateColumnPkiServices pkiServices)
        {
            _pkiServices = pkiServices;
        }

        /// <summary>
        /// The column name goes into the SQL text as given, while both times are parameters. For
        /// example, at 10:00 with 60 minutes, rows with 10:00 &lt;= column &lt; 11:00 match.
        /// </summary>
        public DetailListModel GetDetailListTypeClause(string conditionColumnName, int processId)
        {
            var detailListClause = $" AND {conditionColumnName} >= @dateToday AND {conditionColumnName} < @dateRiskLimit ";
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
        /// Same window, but the minute count is requested with -1 in place of a process id.
        /// </summary>
        public DetailListModel GetDetailListTypeClause(string conditionColumnName)
        {
            var detailListClause = $" AND {conditionColumnName} >= @dateToday AND {conditionColumnName} < @dateRiskLimit ";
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
