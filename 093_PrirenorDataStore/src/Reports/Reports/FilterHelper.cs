/*
 * Turns request parameters into SQL fragments keyed by the template tokens {0} to {8}, which
 * BaseReportDA then substitutes into report queries. GetAllFilters picks the token set by report
 * type. Each set starts with every token present so unused ones are erased, then adds date,
 * region, office and code conditions built by filter classes. Free text is quote-escaped and
 * numbers are parsed before they reach the SQL.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Prirenor.DataStore.Reports.Filters;

namespace Prirenor.DataStore.Reports.Reports
{
    public static class FilterHelper
    {
        /// <summary>
        /// Only TramiteReport and UserReport get tokens. Any other type, such as UtilityReport,
        /// gets an empty map, so nothing in the query is replaced.
        /// </summary>
        public static Dictionary<string, string> GetAllFilters(Dictionary<string, string> dictionary, ReportType type)
        {
            switch (type)
            {
                case ReportType.TramiteReport:
                    return GetAllTramiteFilters(dictionary);

                case ReportType.UserReport:
                    return GetAllUserFilters(dictionary);
               

            }

            return new Dictionary<String, String>();
        }

        private static Dictionary<string, string> GetAllTramiteFilters(Dictionary<string, string> dictionary)
        {
            // Every token is preset so that no placeholder survives into the SQL. {6} defaults to
            // the current hour in yyyyMMddHH form and keeps that value unless dateTo is given.
            var filters = new Dictionary<string, string>();
            filters["{0}"] = String.Empty;
            filters["{1}"] = String.Empty;
            filters["{2}"] = String.Empty;
            filters["{3}"] = String.Empty;
            filters["{4}"] = String.Empty;
            filters["{5}"] = String.Empty;
            filters["{6}"] = GetTodayId().ToString(CultureInfo.InvariantCulture);
            filters["{7}"] = String.Empty;

            // Either bound alone is enough. The missing one takes a fixed ten-digit bound in the
            // same yyyyMMddHH layout, so a request with only dateFrom still gets an upper limit.
            if (dictionary.ContainsKey("dateTo") || dictionary.ContainsKey("dateFrom"))
            {
                var dateTo = dictionary.ContainsKey("dateTo") ? dictionary["dateTo"] : "2039123123";
                var dateFrom = dictionary.ContainsKey("dateFrom") ? dictionary["dateFrom"] : "2000010100";

                // {4} takes the solution-date range, {3} the closed-by-dateTo condition and {2}
                // the creation-date range. Region and office conditions are appended to {2} and
                // {4} below, so these must be set first.
                Filters.IFilter DateFilter = new FilterSolutionDate(dateFrom, dateTo);

                filters["{4}"] = DateFilter.GetFilterCondition();

                Filters.IFilter solutionDateFilter = new FilterConditionClosedTramites(dateTo);

                filters["{3}"] = solutionDateFilter.GetFilterCondition();

                Filters.IFilter entryDateFilter = new FilterCreationDate(dateFrom, dateTo);

                filters["{2}"] = entryDateFilter.GetFilterCondition();
            }

            if (dictionary.ContainsKey("regionalName"))
            {
                Filters.IFilter regionalFilter = new RegionalFilter(dictionary["regionalName"]);

                // The join goes into {0}. The conditions are appended with +=, which keeps the
                // date text already there.
                filters["{0}"] = regionalFilter.GetFilterJoin();
                filters["{2}"] += regionalFilter.GetFilterCondition();
                filters["{4}"] += regionalFilter.GetFilterCondition();
            }

            if (dictionary.ContainsKey("oficinaName"))
            {
                Filters.IFilter oficinaFilter = new OficinaFilter(dictionary["oficinaName"]);

                // When both regionalName and oficinaName are given, this office join replaces the
                // regional join in {0}, while both conditions stay in {2} and {4}.
                filters["{0}"] = oficinaFilter.GetFilterJoin();
                filters["{2}"] += oficinaFilter.GetFilterCondition();
                filters["{4}"] += oficinaFilter.GetFilterCondition();
            }
            
            if (dictionary.ContainsKey("tipotramiteCodigo"))
            {
                // Quotes are doubled so the value can sit inside a quoted SQL literal in the
                // template.
                filters["{5}"] = EscapeSqlLiteral(dictionary["tipotramiteCodigo"]);
            }
            
            if (dictionary.ContainsKey("dateTo"))
            {
                // dateTo overrides the current-hour default. Text that does not parse becomes
                // NULL.
                filters["{6}"] = ToSqlInteger(dictionary["dateTo"]);
            }

            if (dictionary.ContainsKey("tramiteCodigo"))
            {
                filters["{7}"] = EscapeSqlLiteral(dictionary["tramiteCodigo"]);
            }


            return filters;
        }

        /// <summary>
        /// Works like the tramite set but for activity tables. Conditions target alias fa with
        /// column IdSolutionDate or IdEntryDate, no join is placed in {0}, and {8} carries the user
        /// id.
        /// </summary>
        private static Dictionary<string, string> GetAllUserFilters(Dictionary<string, string> dictionary)
        {
            var filters = new Dictionary<string, string>();
            filters["{0}"] = String.Empty;
            filters["{1}"] = String.Empty;
            filters["{2}"] = String.Empty;
            filters["{3}"] = String.Empty;
            filters["{4}"] = String.Empty;
            filters["{5}"] = String.Empty;
            filters["{6}"] = GetTodayId().ToString(CultureInfo.InvariantCulture);
            filters["{7}"] = String.Empty;
            filters["{8}"] = String.Empty;

            if (dictionary.ContainsKey("dateTo") || dictionary.ContainsKey("dateFrom"))
            {
                var dateTo = dictionary.ContainsKey("dateTo") ? dictionary["dateTo"] : "2039123123";
                var dateFrom = dictionary.ContainsKey("dateFrom") ? dictionary["dateFrom"] : "2000010100";

                Filters.IFilter DateFilter = new FilterConditionOpenActivities(dateTo);
                DateFilter.SetJoinTableAlias("fa");
                DateFilter.SetJoinColumnAlias("IdSolutionDate");

                // {1} holds the open-activity condition, {4} the solution-date range, {3} the
                // closed-by-dateTo condition and {2} the creation-date range on IdEntryDate.
                filters["{1}"] = DateFilter.GetFilterCondition();

                Filters.IFilter solutionDateFilter = new FilterSolutionDateActivity(dateFrom,dateTo);
                solutionDateFilter.SetJoinTableAlias("fa");
                solutionDateFilter.SetJoinColumnAlias("IdSolutionDate");
                filters["{4}"] = solutionDateFilter.GetFilterCondition();

                Filters.IFilter solutionDateClosedFilter = new FilterConditionClosedActivities(dateTo);
                solutionDateClosedFilter.SetJoinTableAlias("fa");
                solutionDateClosedFilter.SetJoinColumnAlias("IdSolutionDate");
                filters["{3}"] = solutionDateClosedFilter.GetFilterCondition();

                Filters.IFilter creationDateFilter = new FilterCreationDateActivity(dateFrom, dateTo);
                creationDateFilter.SetJoinTableAlias("fa");
                creationDateFilter.SetJoinColumnAlias("IdEntryDate");
                filters["{2}"] = creationDateFilter.GetFilterCondition();
            }

            if (dictionary.ContainsKey("regionalName"))
            {
                Filters.IFilter regionalFilter = new RegionalFilter(dictionary["regionalName"]);

                filters["{2}"] += regionalFilter.GetFilterCondition();
                filters["{4}"] += regionalFilter.GetFilterCondition();
            }

            if (dictionary.ContainsKey("oficinaName"))
            {
                Filters.IFilter oficinaFilter = new OficinaFilter(dictionary["oficinaName"]);

                filters["{2}"] += oficinaFilter.GetFilterCondition();
                filters["{4}"] += oficinaFilter.GetFilterCondition();
            }

            if (dictionary.ContainsKey("dateTo"))
            {
                filters["{6}"] = ToSqlInteger(dictionary["dateTo"]);

            }

            if (dictionary.ContainsKey("tramiteCodigo"))
            {
                filters["{7}"] = EscapeSqlLiteral(dictionary["tramiteCodigo"]);
            }

            if (dictionary.ContainsKey("userId"))
            {
                long userId;
                // A parsable id is written back in invariant form, so " 42" becomes "42". Anything
                // else becomes NULL, and DimUser.Id = NULL matches no row in SQL.
                filters["{8}"] = long.TryParse(dictionary["userId"], NumberStyles.Integer, CultureInfo.InvariantCulture, out userId)
                    ? userId.ToString(CultureInfo.InvariantCulture)
                    : "NULL";
            }

            return filters;
        }

        /// <summary>
        /// Same yyyyMMddHH packing of local time as BaseReportDA.GetTodayId.
        /// </summary>
        private static long GetTodayId()
        {
            DateTime today = DateTime.Now;
            return today.Year * 1000000 + today.Month * 10000 + today.Day * 100+today.Hour;
        }

        internal static string EscapeSqlLiteral(string value)
        {
            // Turns it's into it''s. A null value stays null.
            return value == null ? null : value.Replace("'", "''");
        }

        private static string ToSqlInteger(string value)
        {
            long number;
            // NumberStyles.Integer allows surrounding spaces and a leading sign, so " -7 " gives
            // "-7". "12a", or a value outside the long range, gives NULL.
            return long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out number)
                ? number.ToString(CultureInfo.InvariantCulture)
                : "NULL";
        }
    }
}
