/*
 * Builds a histogram of closed-case durations in days for one process and date range. GetQuery
 * reads the process's estimated duration and stores it, converted to days, in
 * _expectedDurationDays. It also binds the process guid, the date bounds and the day-conversion
 * factor, and the SQL counts cases per rounded day bucket. BuildModel maps each bucket row to a
 * DurationUnit and attaches the stored expected duration, so GetQuery must run first on the same
 * instance.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using Prirenor.DA.Defs;
using PrireNor.Defs;

namespace PrireNor.Analysis.ClientFacade.Reports.Datamart
{
    internal class DurationHistogram : QueryResolverBase
    {
        /// <summary>
        /// Set by GetQuery and read by BuildModel; it stays 0 until GetQuery has run.
        /// </summary>
        private double _expectedDurationDays;
        private readonly IMetadataHelper _mdHelper;

        internal const string query = @"  
SELECT  COUNT (c.guidcase ) as cases,
          ROUND ((c.duration * @expectedDuration),0)  AS days
  FROM BADSCLOSEDCASES c
  INNER JOIN BADSWORKFLOW w ON w.guidWorkflow = c.guidWorkflow
  {DIMENSION_JOIN}
  WHERE c.idCaseState = 5
  AND c.cassolutiondate >= @dateFrom
  AND c.cassolutiondate <= @dateTo
  AND w.guidWorkflow = @processGuid
  {DIMENSION_CONDITION}
  GROUP BY ROUND ((c.duration * @expectedDuration),0)
  ORDER BY ROUND ((c.duration * @expectedDuration),0) ";
        

        public DurationHistogram(
                                    IMetadataHelper helper, 
                                    IDatabaseFacadeHelperFactory factory, 
                                    ILocalizationManager manager, 
                                    IAuthorizationManager authManager, 
                                    IFilterDimensionManager dimensionSolver, 
                                    IDetailListFactory detailListFactory,
                                    IConfigurationService configurationService,
                                    ICustomizedColumnService customizedColumnService)
            : base(factory, manager, authManager, dimensionSolver, detailListFactory, customizedColumnService)
        {
            _mdHelper = helper;
        }

        protected override QuerySentence GetQuery(IQueryParams parameters, IDatabaseHelper helper, ICredential credential)
        {
            FilterParameter filters = (FilterParameter)parameters;

            double estimateDurationProcess = _mdHelper.GetEstimateDurationByProcess(filters.ReportFilters.Process.Guid);
            // The process estimate times the day factor gives the expected duration in days that
            // is reported beside the histogram.
            _expectedDurationDays = estimateDurationProcess * WorkingTimeSchemaHelper.GetFactorConversionforDays();

            QuerySentence sentence = new QuerySentence(ApplyFilters(filters, query, "process"))
            {
                Params = { new QueryParam("@processGuid", EDataType.VarChar, 36, new Guid(filters.ReportFilters.Process.Guid))}
            };

            DateTime DateFrom = Convert.ToDateTime(filters.ReportFilters.Time.DateFrom, CultureInfo.InvariantCulture);
            sentence.Params.Add(new QueryParam("@dateFrom", EDataType.DateTime, 8, DateFrom));

            // Adding one day lets the <= bound take in the whole last day: a DateTo of day D
            // becomes midnight at the start of D+1.
            DateTime dateTo = Convert.ToDateTime(filters.ReportFilters.Time.DateTo, CultureInfo.InvariantCulture).AddDays(1);
            sentence.Params.Add(new QueryParam("@dateTo", EDataType.DateTime, 8, dateTo));
            // @expectedDuration receives the conversion factor itself, which is the multiplier
            // applied to c.duration in the query.
            sentence.Params.Add(new QueryParam("@expectedDuration", EDataType.Float, 8, WorkingTimeSchemaHelper.GetFactorConversionforDays()));

            return sentence;
        }

		protected override IModel BuildModel(DataTable data)
		{
			// Days is rounded again here, but the buckets are already whole numbers from the SQL
			// ROUND, so this only normalizes the double.
			return new DurationHistogramModel
			{
				Rows = data.Rows.Cast<DataRow>().Select(row => new DurationUnit
				{
					Cases = Convert.ToInt32(row["cases"], CultureInfo.InvariantCulture),
					Days = Math.Round(Convert.ToDouble(row["days"], CultureInfo.InvariantCulture),0)
				}).ToList(),
				DurationExpected = _expectedDurationDays
			};

		}

        protected override System.Data.DataSet GetDetailsQuery(IQueryParams parameters, IDatabaseHelper helper, ICredential credential)
        {
            throw new NotImplementedException();
        }
    }
}
