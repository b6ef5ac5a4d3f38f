/*
 * Produces a duration histogram for one embedded process. Closed cases solved in the date range
 * are grouped by their duration converted to whole days, and each bucket gets a case count. The
 * expected duration, which is the parent process estimate times the working-time day factor, is
 * returned with the buckets. The detail list is not supported for this report.
 */
using System;
using System.Data;
using System.Linq;
using System.Globalization;
using PrireNor.Defs;
using Prirenor.DA;
using Prirenor.DA.Defs;

namespace PrireNor.Analysis.ClientFacade.Reports.Transactional.EmbeddedProcesses
{
    internal class AnalyticsProcessDurationHistogram : EmbeddedProcessBase, IEmbeddedProcessSolver
    {
        private double _expectedDurationDays;
        private readonly IMetadataHelper _metadataHelper;
        private readonly ICaseIdentifierService _caseIdentifierService;
        internal const string Query = @"  SELECT  COUNT (c.idcase ) as cases,           ROUND ((c.duration * @expectedDuration),0)  AS days   FROM (           SELECT wfc.*            FROM VWBA_WFE_WORKITEMCL wi            LEFT OUTER JOIN VWBA_WFE_WFCASECL wfc ON wfc.idCase = wi.idCase            WHERE wi.idTask IN (@taskId)    ) c   INNER JOIN workflow w ON w.idworkflow = c.idworkflow   {DIMENSION_JOIN}   WHERE  idcasestate = 5   AND cassolutiondate >= @dateFrom   AND cassolutiondate <= @dateTo   {DIMENSION_CONDITION}   GROUP BY ROUND ((c.duration * @expectedDuration),0)   ORDER BY ROUND ((c.duration * @expectedDuration),0) ";

        public AnalyticsProcessDurationHistogram(IFilterDimensionManager dimensionSolver,
                                               IConfigurationService configurationService,
                                               ICaseIdentifierService caseIdentifierService,
                                               IMetadataHelper metadataHelper)
            : base(dimensionSolver, configurationService)
        {
            _caseIdentifierService = caseIdentifierService;
            _metadataHelper = metadataHelper;
        }

        public IModel GetEmbeddedProcessesInfo(IQueryParams parameters, IDatabaseHelper helper, ICredential credential)
        {
            FilterParameter filters = (FilterParameter)parameters;
            string query = ApplyFilters(filters, Query, "process", true);

            DateTime dateFrom = Convert.ToDateTime(filters.ReportFilters.Time.DateFrom, CultureInfo.InvariantCulture);
            DateTime dateTo = Convert.ToDateTime(filters.ReportFilters.Time.DateTo, CultureInfo.InvariantCulture)
                                   .AddDays(1);
            EmbeddedProcessesItem embeddedProcess = _caseIdentifierService.GetEmbeddedProcess(credential, filters.ReportFilters.Process);

            int parentProcess = embeddedProcess.ParentProcessId;
            double expectedDuration = _metadataHelper.GetEstimateDurationByProcess(parentProcess);

            _expectedDurationDays = expectedDuration * WorkingTimeSchemaHelper.GetFactorConversionforDays(null);

            DurationHistogramModel result = new DurationHistogramModel();
            using (IDataProvider provider = ConfigurationService.GetDataProvider())
            {
                provider.AddParameter("@dateFrom", EDataType.DateTime, 8, dateFrom);
                provider.AddParameter("@dateTo", EDataType.DateTime, 8, dateTo);
                provider.AddParameter("@taskId", EDataType.Int, 4, embeddedProcess.TaskId);
                // @expectedDuration is bound to the working-time day conversion factor, the same
                // factor applied to the estimate below, so bucket days and DurationExpected share
                // one unit.
                provider.AddParameter("@expectedDuration", EDataType.Float, 8, WorkingTimeSchemaHelper.GetFactorConversionforDays(null));
                DataTable data = provider.RunQuery(query, "DATA").Tables["DATA"];

                result.Rows = data.Rows.Cast<DataRow>()
                    .Select(row => new DurationUnit
                    {
                        Cases = Convert.ToInt32(row["cases"], CultureInfo.InvariantCulture),
                        Days = Math.Round(Convert.ToDouble(row["days"], CultureInfo.InvariantCulture), 0),
                    }).ToList();
                result.DurationExpected = _expectedDurationDays;
            }
            return result;
        }

        public DataSet GetEmbeddedDetailList(IQueryParams parameters, IDatabaseHelper helper, ICredential credential)
        {
            // Callers asking this report for a case detail list always get NotSupportedException.
            throw new NotSupportedException();
        }
    }
}
