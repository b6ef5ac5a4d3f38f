/*
 * Counts case creations for one process per day, month or year over a date range. GetQuery picks
 * the unit from the length of the range and stores it, together with the start date's day and
 * month, in instance fields. It then formats the template with date-part clauses from the database
 * helper. BuildModel reads those fields back to turn each grouped row into a dated trend point, so
 * GetQuery must run first on the same instance. Detail lists are not supported.
 */
using Prirenor.DA;
using Prirenor.DA.Defs;
using PrireNor.Defs;
using System;
using System.Data;
using System.Globalization;
using System.Linq;

namespace PrireNor.Analysis.ClientFacade.Reports.Datamart
{
    internal class ActivationTrend : QueryResolverBase, IQueryResolver
    {

        #region Vars

        /// <summary>
        /// Holds the unit chosen by GetQuery, "DAY", "MONTH" or "YEAR". It serves as the column
        /// alias and as the model's Scale.
        /// </summary>
        private string _typeOfMeasure;
        /// <summary>
        /// Holds the start date's day and month, which fill the date parts that the chosen unit
        /// does not return.
        /// </summary>
        private int _baseMonth = 0;
        private int _baseDay = 0;

        #endregion

        #region Statics

        /// <summary>
        /// {0} is the date-part expression and {1} is the alias; BuildModel reads the column back
        /// under the same unit name. {2} and {3} are the year and month parts (the year again for
        /// YEAR, so a year is not split by month).
        /// </summary>
        internal const string query = @"
  SELECT       {0} AS {1},
       {2} AS periodYear,
       {3} AS periodMonth,
       COUNT(*) AS activations
  FROM
  (
      SELECT cascreationdate
       FROM VWBA_WFE_WFCASE c
       {DIMENSION_JOIN} 
        WHERE guidWorkflow = @processGuid
       {DIMENSION_CONDITION}
       AND cascreationDate >= @dateFrom
       AND cascreationDate <= @dateTo
       AND c.idCaseState NOT IN (3,4,5)
       UNION ALL
       SELECT cascreationdate
       FROM BADSCLOSEDCASES c
       {DIMENSION_JOIN} 
        WHERE guidWorkflow = @processGuid
       {DIMENSION_CONDITION} 
        AND cascreationDate >= @dateFrom
       AND cascreationDate <= @dateTo
   ) c
  GROUP BY {0}, {2}, {3} ";

        #endregion
        #region Constructor

        public ActivationTrend(IDatabaseFacadeHelperFactory factory, ILocalizationManager manager, IAuthorizationManager authManager, IFilterDimensionManager dimensionSolver, IDetailListFactory detailListFactory, IConfigurationService configurationService, ICustomizedColumnService customizedColumnService)
            : base(factory, manager, authManager, dimensionSolver, detailListFactory, customizedColumnService)
        {
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Decides by whole days between the bounds: 32 or fewer gives DAY, more than 366 gives
        /// YEAR, and anything in between gives MONTH. For example, 31 days gives DAY, 90 gives
        /// MONTH and 400 gives YEAR. The span uses DateTo before GetQuery adds its extra day.
        /// </summary>
        private string GetTimeUnits(DateTime dateFrom, DateTime dateTo)
        {
            TimeSpan timespan = dateTo.Subtract(dateFrom);

            string units = null;

            if (timespan.Days <= 32)
            {
                units = "DAY";
            }
            else if (timespan.Days > 366)
            {
                units = "YEAR";
            }
            else
            {
                units = "MONTH";
            }

            return units;
        }

        private void SetBaseDate(DateTime dateFrom)
        {
            this._baseDay = dateFrom.Day;
            this._baseMonth = dateFrom.Month;
        }

        #endregion

        #region Super class overrides

        protected override QuerySentence GetQuery(IQueryParams parameters, IDatabaseHelper helper, ICredential credential)
        {
            FilterParameter param = (FilterParameter)parameters;

            DateTime dateTo = Convert.ToDateTime(param.ReportFilters.Time.DateTo, CultureInfo.InvariantCulture);
            DateTime dateFrom = Convert.ToDateTime(param.ReportFilters.Time.DateFrom, CultureInfo.InvariantCulture);
            // Both the unit and the base date have to be set here, before BuildModel reads them.
            this._typeOfMeasure = this.GetTimeUnits(dateFrom, dateTo);
            this.SetBaseDate(dateFrom);

            string sentenceTemplate = ApplyFilters(param, query, "process", true);
            // Grouping by the year and month parts as well keeps, under DAY, the same day number
            // in different months apart. Under MONTH, {0} and {3} are both the month part; under
            // YEAR, {3} repeats the year part.
            sentenceTemplate = string.Format(CultureInfo.InvariantCulture, sentenceTemplate, helper.GetDatePartClause("casCreationDate", this._typeOfMeasure), this._typeOfMeasure,
                helper.GetDatePartClause("casCreationDate", "YEAR"), helper.GetDatePartClause("casCreationDate", this._typeOfMeasure.Equals("YEAR", StringComparison.InvariantCultureIgnoreCase) ? "YEAR" : "MONTH"));

            QuerySentence sentence = new QuerySentence(sentenceTemplate)
              {
                  Params = 
                { 
                      new QueryParam("@processGuid", EDataType.Guid, 36, new Guid(param.ReportFilters.Process.Guid)),
                      new QueryParam("@dateFrom", EDataType.DateTime, 8, dateFrom)
                }
            };

            // The extra day makes the <= bound cover the whole last selected day. It is added only
            // after the unit was chosen from the unpadded range.
            DateTime dateFilterTo = dateTo.AddDays(1);
            sentence.Params.Add(new QueryParam("@dateTo", EDataType.DateTime, 8, dateFilterTo));
            return sentence;
        }

        protected override IModel BuildModel(DataTable data)
        {
            // Only DAY reads the day from the unit column; MONTH and YEAR use the start date's
            // day. The month comes from periodMonth except under YEAR, where that column holds the
            // year and the start month is used instead. For example, YEAR with a start on the 15th
            // of month 3 yields points dated the 15th of month 3 in each year.
            return new ActivationTrendModel
            {
                Scale = this._typeOfMeasure,
                Rows = data.Rows.Cast<DataRow>().Select(row => new TrendModelItem
                {
                    Activations = Convert.ToInt32(row["activations"], CultureInfo.InvariantCulture),
                    Date = new DateModel
                    {
                        Day = this._typeOfMeasure.Equals("DAY", StringComparison.InvariantCultureIgnoreCase) ? Convert.ToInt32(row[this._typeOfMeasure], CultureInfo.InvariantCulture) : this._baseDay,
                        Month = this._typeOfMeasure.Equals("YEAR", StringComparison.InvariantCultureIgnoreCase) ? this._baseMonth : Convert.ToInt32(row["periodMonth"], CultureInfo.InvariantCulture),
                        Year = Convert.ToInt32(row["periodYear"], CultureInfo.InvariantCulture)
                    }
                }).ToList()
            };
        }

        protected override DataSet GetDetailsQuery(IQueryParams parameters, IDatabaseHelper helper, ICredential credential)
        {
            // This report has no case list, so any request for details throws.
            throw new NotSupportedException();
        }

        #endregion
    }
}
