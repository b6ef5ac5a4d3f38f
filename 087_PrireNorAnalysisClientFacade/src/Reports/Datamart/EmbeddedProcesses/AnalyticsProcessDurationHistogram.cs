/*
 * Builds a histogram of closed cases for one embedded process, counting how many cases finished in
 * each whole number of days. GetEmbeddedProcessesInfo finds the embedded process from the report
 * filter and converts its parent process's estimated hours into the expected-days marker. It then
 * runs Query with the filter date range, the task id and a day-conversion factor. Each returned
 * row becomes a DurationUnit, and the rows keep the SQL ordering, so buckets come back in
 * ascending day order.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using PrireNor.Analysis.ClientFacade.Reports.Transactional.EmbeddedProcesses;
using Prirenor.DA;
using Prirenor.DA.Defs;
using PrireNor.WFES.Query.DA.Ods;
using PrireNor.Defs;

namespace PrireNor.Analysis.ClientFacade.Reports.Datamart.EmbeddedProcesses
{
    /// <summary>
    /// Use case: Duration histogram of closed cases for an embedded process
    /// </summary>
    internal class AnalyticsProcessDurationHistogram : EmbeddedProcessBase, IEmbeddedProcessSolver
    {
        /// <summary>
        /// Set on each GetEmbeddedProcessesInfo call and copied into DurationExpected. For example,
        /// 16 estimated hours with a factor of 0.125 gives 2.
        /// </summary>
        private double _expectedDurationDays;
        private readonly IMetadataHelper _metadataHelper;
        private readonly ICaseIdentifierService _caseIdentifierService;

        #region Query

        internal const string Query = @"  SELECT  COUNT (c.idcase ) as cases,
           ROUND ((c.duration * @expectedDuration),0)  AS days
   FROM (
           SELECT wfc.* 
           FROM BADSCLOSEDCASEACTIVITIES wi 
           LEFT OUTER JOIN BADSCLOSEDCASES wfc ON wfc.idCase = wi.idCase
           WHERE wi.idTask IN (@taskId)
    ) c
   INNER JOIN workflow w ON w.idworkflow = c.idworkflow
   {DIMENSION_JOIN}
   WHERE  idcasestate = 5
   AND cassolutiondate >= @dateFrom
   AND cassolutiondate <= @dateTo
   {DIMENSION_CONDITION}
   GROUP BY ROUND ((c.duration * @expectedDuration),0)
   ORDER BY ROUND ((c.duration * @expectedDuration),0) ";

        #endregion Query

        public AnalyticsProcessDurationHistogram(IFilterDimensionManager dimensionSolver, IConfigurationService configurationService, ICaseIdentifierService caseIdentifierService, IMetadataHelper metadataHelper)
            : base(dimensionSolver, configurationService)
        {
            _caseIdentifierService = caseIdentifierService;
            _metadataHelper = metadataHelper;
        }

        /// <inheritdoc />
        public IModel GetEmbeddedProcessesInfo(IQueryParams parameters, IDatabaseHelper helper, ICredential credential)
        {
            // The cast needs a FilterParameter; any other IQueryParams throws InvalidCastException
            // here.
            FilterParameter queryParameters = (FilterParameter)parameters;
            string query = ApplyFilters(queryParameters, Query, "process", true);
            
            DateTime date1 = Convert.ToDateTime(queryParameters.ReportFilters.Time.DateFrom, CultureInfo.InvariantCulture);
            // The upper bound moves one day forward so that cases solved during the last selected
            // day still pass the cassolutiondate <= @dateTo test.
            DateTime date2 = Convert.ToDateTime(queryParameters.ReportFilters.Time.DateTo, CultureInfo.InvariantCulture).AddDays(1);

            EmbeddedProcessesItem process = _caseIdentifierService.GetEmbeddedProcess(credential, queryParameters.ReportFilters.Process);
            int parentProcess = process.ParentProcessId;

            double estimateDurationInHours = _metadataHelper.GetEstimateDurationByProcess(parentProcess);
            _expectedDurationDays = estimateDurationInHours * WorkingTimeSchemaHelper.GetFactorConversionforDays();

            var model = new DurationHistogramModel();
            using (var dataProvider = PrireNor.WFES.Query.DA.Ods.OdsDataProviderUtils.GetOdsDataProvider(EOdsType.Default, CConfiguration.DefaultConfiguration))
            {
                dataProvider.AddParameter("@dateFrom", EDataType.DateTime, 8, date1); // From 12:00:00.000 AM
                dataProvider.AddParameter("@dateTo", EDataType.DateTime, 8, date2);
                dataProvider.AddParameter("@taskId", EDataType.Int, 4, process.TaskId);
                // The SQL multiplier is the same day-conversion factor applied to the estimate
                // above, so the buckets and DurationExpected share a unit.
                dataProvider.AddParameter("@expectedDuration", EDataType.Float, 8, WorkingTimeSchemaHelper.GetFactorConversionforDays());
                
                DataTable resultQuery = dataProvider.RunQuery(query, "DATA").Tables["DATA"];
                // Days is rounded again after conversion to double. An empty result gives an empty
                // Rows list, but DurationExpected is still set.
                model.Rows = resultQuery.Rows.Cast<DataRow>()
                    .Select(row => new DurationUnit { Cases = Convert.ToInt32(row["cases"], CultureInfo.InvariantCulture), Days = Math.Round(Convert.ToDouble(row["days"], CultureInfo.InvariantCulture), 0) })
                    .ToList();
                model.DurationExpected = _expectedDurationDays;
            }

            return model;
        }

        /// <inheritdoc />
        public DataSet GetEmbeddedDetailList(IQueryParams parameters, IDatabaseHelper helper, ICredential credential)
        {
            throw new NotImplementedException();
        }
    }
}
