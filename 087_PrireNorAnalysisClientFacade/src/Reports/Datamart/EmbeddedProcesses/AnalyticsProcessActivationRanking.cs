/*
 * Builds the embedded-process activation ranking and the case detail list behind it, using SQL
 * templates over both open and closed case data. GetEmbeddedProcessesInfo asks the case identifier
 * service for the embedded processes visible to the credential. It runs Query once per embedded
 * process through a single ODS provider and keeps at most one ranked row for each.
 * GetEmbeddedDetailList fills the DetailQuery template with dimension filters and customized
 * columns, then runs it for one task. It hands the resulting table to the customized column
 * service for final configuration.
 */
using System;
using System.Data;
using System.Linq;
using System.Globalization;
using System.Collections.Generic;
using PrireNor.Defs;
using Prirenor.DA.Defs;
using PrireNor.WFES.Query.DA.Ods;
using PrireNor.Analysis.ClientFacade.Reports.Transactional.EmbeddedProcesses;

namespace PrireNor.Analysis.ClientFacade.Reports.Datamart.EmbeddedProcesses
{
    /// <summary>
    /// Solver for one embedded-process report; state lives only in the injected services, so each
    /// call works from its own parameters.
    /// </summary>
    internal class AnalyticsProcessActivationRanking : EmbeddedProcessBase, IEmbeddedProcessSolver
    {
        internal const string Query =
                    @"  SELECT wfc.wfclsDisplayName AS processName, COUNT(*) AS cases, MAX(c.idWorkflow) AS processId, MAX(wfc.idwfclass) AS idwfclass, wfc.guidwfclass, w.guidWorkflow  FROM (    SELECT allcases.*    FROM (        SELECT idCase, idWorkItem, idTask        FROM VWBA_WFE_WORKITEM        UNION ALL        SELECT idCase, idWorkItem, idTask        FROM BADSCLOSEDCASEACTIVITIES) allwi        INNER JOIN        (   SELECT idCase, caseGUID AS guidCase, idworkflow, idCreatorUser, casCreationDate, idCaseState, hasCaseNumber            FROM WFCASE            WHERE idCaseState NOT IN (4,5)        UNION ALL            SELECT idCase, guidCase, idworkflow, idCreatorUser, casCreationDate, idCaseState, hasCaseNumber            FROM BADSCLOSEDCASES ) allcases ON allwi.idCase = allcases.idCase        WHERE allwi.idTask = @idTask        ) c   INNER JOIN Workflow w ON w.idWorkflow = c.idWorkflow   INNER JOIN wfclass wfc ON wfc.idWFClass = w.idWFClass   {DIMENSION_JOIN}   WHERE  casCreationDate >= @dateFrom   AND casCreationDate <= @dateTo   AND c.hasCaseNumber = 1   AND idCaseState <> 3   {DIMENSION_CONDITION}   GROUP  BY wfc.wfclsDisplayName, wfc.guidWfClass, w.guidWorkflow   ORDER  BY COUNT(*) DESC ";

        internal const string DetailQuery = @"SELECT {CUSTOMIZED_COLUMNS}  FROM (    SELECT wfc.*    FROM WFCASE wfc    INNER JOIN WORKITEM wi on wfc.idcase = wi.idCase    WHERE wi.idTask = @idTask     ) c {DIMENSION_JOIN} {CUSTOMIZED_COLUMNS_JOIN} WHERE 1=1 AND c.casCreationDate >= @dateFrom AND c.casCreationDate <= @dateTo {DIMENSION_CONDITION}     AND c.hasCaseNumber = 1   UNION ALL  SELECT {CUSTOMIZED_COLUMNS}    FROM (    SELECT wfc.*    FROM WFCASE wfc    INNER JOIN WORKITEMCL wi on wfc.idcase = wi.idCase    WHERE wi.idTask = @idTask    ) c {DIMENSION_JOIN} {CUSTOMIZED_COLUMNS_JOIN}     WHERE 1=1 AND c.casCreationDate >= @dateFrom AND c.casCreationDate <= @dateTo {DIMENSION_CONDITION}  AND c.hasCaseNumber = 1  UNION ALL  SELECT {CUSTOMIZED_COLUMNS}   FROM (    SELECT wfc.*    FROM BADSCLOSEDCASES wfc    INNER JOIN BADSCLOSEDCASEACTIVITIES wi on wfc.idcase = wi.idCase    WHERE wi.idTask = @idTask    ) c   {DIMENSION_JOIN} {CUSTOMIZED_COLUMNS_JOIN}      WHERE 1=1 AND c.casCreationDate >= @dateFrom AND c.casCreationDate <= @dateTo {DIMENSION_CONDITION}  AND c.hasCaseNumber = 1 ";

        readonly ICaseIdentifierService _caseIdentifierService;
        readonly ILocalizationManager _localizationManager;
        readonly IMetadataHelper _metadataHelper;
        readonly ICustomizedColumnService _customizedColumnService;

        /// <summary>
        /// The dimension solver and configuration service go to EmbeddedProcessBase; the other four
        /// services are kept here for ranking names, metadata and customized columns.
        /// </summary>
        public AnalyticsProcessActivationRanking(IFilterDimensionManager dimensionSolver, IConfigurationService configurationService, ICaseIdentifierService caseIdentifierService, IMetadataHelper metadataHelper, ILocalizationManager localizationManager, ICustomizedColumnService customizedColumnService) : base(dimensionSolver, configurationService)
        {
            _caseIdentifierService = caseIdentifierService;
            _metadataHelper = metadataHelper;
            _localizationManager = localizationManager;
            _customizedColumnService = customizedColumnService;
        }

        /// <summary>
        /// This method returns the ranking model of the embedded processes
        /// </summary>
        /// <param name="parameters">Arguments</param>
        /// <param name="helper">Database</param>
        /// <param name="credential">Credential information</param>
        /// <returns>The embedded processes ranking</returns>
        public IModel GetEmbeddedProcessesInfo(IQueryParams parameters, IDatabaseHelper helper, ICredential credential)
        {
            // Each element yields at most one entry in the result, in the order this call returns
            // them.
            var embeddedParentProcessInfo = _caseIdentifierService.GetEmbeddedProcesses(credential);
            // A parameters object that is not a FilterParameter makes this cast throw
            // InvalidCastException.
            var myParameters = (FilterParameter)parameters;

            // The dimension placeholders are resolved once here, so the same SQL text is reused
            // for every embedded process in the loop.
            var query = ApplyFilters(myParameters, Query, "process", true);
            var from = Convert.ToDateTime(myParameters.ReportFilters.Time.DateFrom, CultureInfo.InvariantCulture);
            // One day is added so the inclusive @dateTo bound covers the whole last day. For
            // example, a DateTo of midnight on day D becomes midnight of day D+1, so cases created
            // during day D are still counted.
            var to = Convert.ToDateTime(myParameters.ReportFilters.Time.DateTo, CultureInfo.InvariantCulture).AddDays(1);


            var result = new ProcessesRankingModel();

            // Create parameters
            using (var provider = OdsDataProviderUtils.GetOdsDataProvider(EOdsType.Default, Prirenor.DA.CConfiguration.DefaultConfiguration))
            {
                foreach (var embeddedProcess in embeddedParentProcessInfo)
                {
                    var embeddedParentProcessRankingModel = new ProcessRankingModel();

                    // The sizes 4 and 8 are the byte widths passed for the int and datetime
                    // parameters.
                    provider.AddParameter("@idTask", EDataType.Int, 4, embeddedProcess.TaskId);
                    provider.AddParameter("@dateFrom", EDataType.DateTime, 8, from);
                    provider.AddParameter("@dateTo", EDataType.DateTime, 8, to);

                    var data = provider.RunQuery(query, "DATA").Tables["DATA"];

                    // The metadata lookup runs even when the query returns no rows; it is used
                    // only to name the ranked entry.
                    WorkflowInformationModel embeddedProcessInformation = _metadataHelper.GetEmbeddedProcessInfo(embeddedProcess.EmbeddedWorkflowId);

                    // When a task has no matching cases, that embedded process is left out
                    // entirely, so the result list can be shorter than the list of embedded
                    // processes.
                    if (data.Rows.Count > 0)
                    {
                        // Only the first row is read. Because of ORDER BY COUNT(*) DESC, if the
                        // groups have 12 and 5 cases, the 12-case group is kept and the other is
                        // ignored.
                        var row = data.Rows[0];
                        // Name comes from the embedded process metadata passed through
                        // localization, not from the row's processName column. The Guid
                        // constructor throws if WfClassGuid is not a valid GUID string.
                        var processRankModel = new ProcessRankModel
                        {
                            Name = _localizationManager.GetResourceCatalog(new Guid(embeddedProcessInformation.WfClassGuid), "DisplayName", embeddedProcessInformation.ProcessName),
                            Id = Convert.ToInt32(row["processId"], CultureInfo.InvariantCulture),
                            Cases = Convert.ToInt32(row["cases"], CultureInfo.InvariantCulture)
                        };

                        embeddedParentProcessRankingModel.EmbeddedProcess = embeddedProcess;
                        embeddedParentProcessRankingModel.Model = processRankModel;

                        result.List.Add(embeddedParentProcessRankingModel);
                    }
                    // Parameters are emptied so the next embedded process can add the same three
                    // names with its own values.
                    provider.ClearParameters();
                }
            }

            return result;
        }

        /// <summary>
        /// Gets the embedded detail list
        /// </summary>
        /// <param name="parameters">Arguments</param>
        /// <param name="helper">Database</param>
        /// <param name="credential">Credential information</param>
        /// <returns>Detail list</returns>
        public DataSet GetEmbeddedDetailList(IQueryParams parameters, IDatabaseHelper helper, ICredential credential)
        {
            var myParameters = (FilterParameter)parameters;

            // String.Replace substitutes every occurrence, which matters because each placeholder
            // appears once per UNION branch. Columns and joins are chosen by the parent process Id
            // and report name; CasesType.Both is passed for the joins.
            var query = ApplyFilters(myParameters, DetailQuery, "process", true)
                .Replace("{CUSTOMIZED_COLUMNS}", _customizedColumnService.GetCaseListSelectFields(true, myParameters.ReportFilters.DetailList.Embedded.ParentProcess.Id, myParameters.ReportFilters.DetailList.ReportName))
                .Replace("{CUSTOMIZED_COLUMNS_JOIN}", _customizedColumnService.GetCaseListCustomizedColumnJoins(myParameters.ReportFilters.DetailList.Embedded.ParentProcess.Id, CasesType.Both, true, true));

            var sentence = new QuerySentence(query);

            // The task comes from the detail-list selection, not from the case identifier service
            // as in GetEmbeddedProcessesInfo.
            var idTask = myParameters.ReportFilters.DetailList.Embedded.Task.Id;
            sentence.Params.Add(new QueryParam("@idTask", EDataType.Int, 4, idTask));

            var from = Convert.ToDateTime(myParameters.ReportFilters.Time.DateFrom, CultureInfo.InvariantCulture);
            sentence.Params.Add(new QueryParam("@dateFrom", EDataType.DateTime, 8, from));

            // Same one-day extension of the inclusive upper bound as in the ranking query.
            var to = Convert.ToDateTime(myParameters.ReportFilters.Time.DateTo, CultureInfo.InvariantCulture).AddDays(1);
            sentence.Params.Add(new QueryParam("@dateTo", EDataType.DateTime, 8, to));

            // GetData from the base class runs the parameterized sentence and names the table
            // CASETABLE.
            var table = GetData(sentence, "CASETABLE");
            table.Locale = CultureInfo.InvariantCulture;

            var result = new DataSet();
            result.Locale = CultureInfo.InvariantCulture;
            // A copy is added because a DataTable that already belongs to a DataSet cannot be
            // added to a second one.
            result.Tables.Add(table.Copy());
            // The customized column service adjusts the finished DataSet for the parent process
            // and report, treating the rows as case instances.
            _customizedColumnService.ConfigureResultList(result, true, myParameters.ReportFilters.DetailList.Embedded.ParentProcess.Id, PrireNor.Defs.EInstanceType.Case,
                myParameters.ReportFilters.DetailList.ReportName, credential);

            return result;
        }
    }
}
