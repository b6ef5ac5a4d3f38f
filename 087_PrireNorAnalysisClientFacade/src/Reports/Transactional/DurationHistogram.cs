/*
 * Builds a histogram of closed cases of one process, grouped by how long each case took in days.
 * GetQuery reads the process's estimated duration and converts it to days with the organization's
 * working-time factor. It stores the result in expectedDurationDays, then fills the SQL template
 * with the process, the date range and that factor. BuildModel turns the grouped rows into
 * DurationUnit entries and reads the stored value, so GetQuery must run first on the same
 * instance. Detail lists are not supported.
 */
namespace PrireNor.Analysis.ClientFacade.Reports.Transactional
{
    using System;
    using System.Data;
    using System.Globalization;
    using System.Linq;
    using PrireNor.Defs;
    using Prirenor.DA;
    using Prirenor.DA.Defs;
    using Prirenor.Injection.Factories;
    using PrireNor.Organization;

    /// <summary>
    /// Resolver for duration histogram
    /// </summary>
    internal class DurationHistogram : QueryResolverBase, IQueryResolver
    {
        internal const string query = @"  SELECT  COUNT (c.idcase ) as cases,
           ROUND ((c.duration * @expectedDuration),0)  AS days
   FROM   vwba_wfe_wfcasecl c
   INNER JOIN workflow w ON w.idworkflow = c.idworkflow
   {DIMENSION_JOIN}
   WHERE  idcasestate = 5
   AND cassolutiondate >= @dateFrom
   AND cassolutiondate <= @dateTo
   AND w.idworkflow = @processId
   {DIMENSION_CONDITION}
   GROUP BY ROUND ((c.duration * @expectedDuration),0)
   ORDER BY ROUND ((c.duration * @expectedDuration),0) ";

        /// <summary>
        /// Gets the expected duration in days for a particular process
        /// </summary>
        private double expectedDurationDays = 0;
        private readonly IMetadataHelper _mdHelper;
        public DurationHistogram(IMetadataHelper helper, IDatabaseFacadeHelperFactory factory, ILocalizationManager manager, IAuthorizationManager authManager, IFilterDimensionManager dimensionSolver, IDetailListFactory detailListFactory, IConfigurationService configurationService, ICustomizedColumnService customizedColumnService) : base(factory, manager, authManager, dimensionSolver, detailListFactory, customizedColumnService)
        {
            _mdHelper = helper;
        }

        /// <summary>
        /// Gets the query for processes
        /// </summary>
        /// <param name="parameters">Query parameters</param>
        /// <param name="helper">database helper</param>
        /// <returns><see cref="IModel"/>Query with the information on Time Histogram report</returns>
        protected override QuerySentence GetQuery(IQueryParams parameters, IDatabaseHelper helper, ICredential credential)
        {
            FilterParameter filters = (FilterParameter)parameters;

            int processId = filters.ReportFilters.Process.Id;

            // Example: an estimate of 16 with a factor of 0.125 gives expectedDurationDays = 2.
            // The value stays on the instance until BuildModel reads it.
            double estimateDuration = this._mdHelper.GetEstimateDurationByProcess(processId);
            COrganization organization = COrganizationManager.GetInstance().GetUniqueOrganization();
            expectedDurationDays = estimateDuration * WorkingTimeSchemaHelper.GetFactorConversionforDays(organization);

            // The template goes to ApplyFilters with the "process" key, still holding its
            // {DIMENSION_JOIN} and {DIMENSION_CONDITION} placeholders.
            QuerySentence querySentence = new QuerySentence(this.ApplyFilters(filters, query, "process", true))
            {
                Params =
                {
                    //Add parameters
                    new QueryParam("@processId", EDataType.Int, 4, filters.ReportFilters.Process.Id),
                }
            };

            DateTime dateFrom = Convert.ToDateTime(filters.ReportFilters.Time.DateFrom, CultureInfo.InvariantCulture);
            querySentence.Params.Add(new QueryParam("@dateFrom", EDataType.DateTime, 8, dateFrom));

            // The query compares with <=, so moving the bound one day on makes a chosen last day D
            // end at midnight at the start of D+1.
            DateTime dateTo = Convert.ToDateTime(filters.ReportFilters.Time.DateTo, CultureInfo.InvariantCulture).AddDays(1);  // I have to pick up the cases finalized in the selected day as well
            querySentence.Params.Add(new QueryParam("@dateTo", EDataType.DateTime, 8, dateTo));
            // @expectedDuration receives the conversion factor itself, not expectedDurationDays,
            // so the SQL scales each case's duration into days the same way the estimate was
            // scaled above.
            querySentence.Params.Add(new QueryParam("@expectedDuration", EDataType.Float, 8, WorkingTimeSchemaHelper.GetFactorConversionforDays(organization)));
            return querySentence;
        }

        /// <summary>
        /// Builds a new model
        /// </summary>
        /// <param name="data">Data table with informtation</param>
        /// <returns><see cref="IModel"/> on the KPI with progress</returns>
        protected override IModel BuildModel(DataTable data)
        {
            DurationHistogramModel model = new DurationHistogramModel
            {
                Rows = (from System.Data.DataRow row in data.Rows
                        select new DurationUnit
                        {
                            // days is rounded again on the C# side. A DBNull in either column
                            // makes Convert throw InvalidCastException.
                            Cases = Convert.ToInt32(row["cases"], CultureInfo.InvariantCulture),
                            Days = Math.Round(Convert.ToDouble(row["days"], CultureInfo.InvariantCulture), 0)
                        }).ToList(),
                DurationExpected = this.expectedDurationDays
            };

            // Collects every bucket that lies at or beyond the expected duration.
            var overDurationItems = model.Rows.FindAll(item => item.Days >= this.expectedDurationDays);

            // When every bucket is below the expected duration, a zero-count bucket is appended at
            // it so the expected mark lies inside the histogram's range. For expected 5 and rows
            // at days 1, 2 and 3, the row {0 cases, 5 days} is added. All existing days are
            // smaller, so the list stays ascending. An empty result gets just this one row.
            if (overDurationItems.Count <= 0)
            {
                model.Rows.Add(new DurationUnit
                {
                    Cases = 0,
                    Days = this.expectedDurationDays
                });
            }

            return model;
        }

        /// <summary>
        /// Detail information is not available for this report
        /// </summary>
        /// <param name="parameters">Query parameters</param>
        /// <param name="helper">database helper</param>
        /// <returns>Never returns</returns>
        protected override DataSet GetDetailsQuery(IQueryParams parameters, IDatabaseHelper helper, ICredential credential)
        {
            throw new NotSupportedException();
        }
    }
}
