/*
 * Reads embedded-process links from the TASK, WORKFLOW and WFCLASS tables: tasks that have a
 * sub-workflow whose class has idwfAccessType 2, each paired with the parent workflow that owns
 * the task. Both public methods build the same joined query and splice in the caller's workflow
 * authorization clause from the metadata helper. They run it on a provider created from the
 * injected configuration and map each row to an EmbeddedProcessesItem, turning null columns into 0
 * or an empty string. GetEmbeddedProcesses returns every such link; GetEmbeddedProcess narrows the
 * query to one sub-workflow id and returns the first match or null.
 */
using Prirenor.DA;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using PrireNor.Defs;
using Newtonsoft.Json;
using PrireNor.Analysis.ClientFacade.Reports.Transactional.EmbeddedProcesses;
using PrireNor.Log;
using PrireNor.WFES.Query.DA.Ods;
using Prirenor.DA.Defs;
using PrireNor.Analysis.ClientFacade.Reports;
using Prirenor.Injection.Attributes;
using Prirenor.Injection;
using System.Security.Policy;
using UtilCommon = Prirenor.UtilCommon;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    internal class CaseIdentifierService: ICaseIdentifierService
    {
        /// <summary>
        /// Configuration passed to createDataProvider; each method opens and disposes its own
        /// provider with it.
        /// </summary>
        readonly CConfiguration _dbConfig;
        readonly IMetadataHelper _metadataHelper;

        public CaseIdentifierService(CConfiguration config, IMetadataHelper metadataHelper)
        {
            _dbConfig = config;
            _metadataHelper = metadataHelper;
        }

        public List<EmbeddedProcessesItem> GetEmbeddedProcesses(ICredential credential)
        {
            using (var connection = CDataServiceFactory
                .getDatabaseFactory()
                .createDataProvider(_dbConfig))
            {
                // pw is the workflow that owns the task (t.idWorkflow) and ew is the embedded one
                // (t.idSubWorkflow). The doubled braces in this interpolated string leave a
                // literal {WFC_AUTHORIZATION_CLAUSE} token, which the Replace call below matches.
                // The clause is appended straight after the last condition with no separator, so a
                // non-empty clause must bring its own leading space and AND.
                var query = $@"SELECT t.idTask, t.guidTask, t.idSubWorkflow, ew.guidWorkflow guidEmbeddedWorkflow, ew.idWorkflow idEmbeddedWorkflow, pw.guidWorkflow guidParentWorkflow, pw.idWorkflow idParentWorkflow, wfc.idwfAccessType FROM TASK t INNER JOIN WORKFLOW pw ON pw.idWorkflow = t.idWorkflow INNER JOIN WORKFLOW ew ON ew.idWorkflow = t.idSubWorkflow  INNER JOIN WFCLASS wfc ON wfc.idWfClass = ew.idWFClass WHERE 1=1 AND wfc.idwfAccessType = 2 AND t.idSubworkflow IS NOT NULL{{WFC_AUTHORIZATION_CLAUSE}} "

                        .Replace("{WFC_AUTHORIZATION_CLAUSE}", _metadataHelper.GetWorkflowsClause(credential));
                // The result table is named "DATA", the same key read on the next statement.
                var dataSet = connection.RunQuery(query, "DATA");

                // EmbeddedWorkflowId is read from t.idSubWorkflow, which the join makes equal to
                // ew.idWorkflow. A NULL id becomes 0 and a NULL guid becomes "", so callers never
                // see DBNull.
                return dataSet.Tables["DATA"].Rows.Cast<DataRow>().Select(row => new EmbeddedProcessesItem
                {
                    TaskId = UtilCommon.UtilCommons.IsNull(row["idTask"]) ? 0 : Convert.ToInt32(row["idTask"]),
                    TaskGuid = UtilCommon.UtilCommons.IsNull(row["guidTask"]) ? "" : Convert.ToString(row["guidTask"]),
                    EmbeddedWorkflowId = UtilCommon.UtilCommons.IsNull(row["idSubWorkflow"]) ? 0 : Convert.ToInt32(row["idSubWorkflow"]),
                    EmbeddedWorkflowGuid = UtilCommon.UtilCommons.IsNull(row["guidEmbeddedWorkflow"]) ? "" : Convert.ToString(row["guidEmbeddedWorkflow"]),
                    ParentProcessGuid = UtilCommon.UtilCommons.IsNull(row["guidParentWorkflow"]) ? "" : Convert.ToString(row["guidParentWorkflow"]),
                    ParentProcessId = UtilCommon.UtilCommons.IsNull(row["idParentWorkflow"]) ? 0 : Convert.ToInt32(row["idParentWorkflow"]),
                }).ToList();
            }
        }

        /// <summary>
        /// Looks up the parent of a single embedded process by its id. The caller's workflow
        /// authorization clause is applied, as in GetEmbeddedProcesses.
        /// </summary>
        public EmbeddedProcessesItem GetEmbeddedProcess(ICredential credential, ProcessParameter parameter)
        {
            using (var connection = CDataServiceFactory.getDatabaseFactory().createDataProvider(_dbConfig))
            {
                // The parameter is registered on the provider before the query runs and binds
                // parameter.Id as a 4-byte integer to @processId.
                connection.AddParameter("@processId", EDataType.Int, 4, parameter.Id);
                // The query is the same as in GetEmbeddedProcesses, except that the filter is an
                // equality on t.idSubworkflow. The id is therefore that of the embedded workflow,
                // not of the parent.
                var query = $@"SELECT t.idTask, t.guidTask, t.idSubWorkflow, ew.guidWorkflow guidEmbeddedWorkflow, ew.idWorkflow idEmbeddedWorkflow, pw.guidWorkflow guidParentWorkflow, pw.idWorkflow idParentWorkflow, wfc.idwfAccessType FROM TASK t INNER JOIN WORKFLOW pw ON pw.idWorkflow = t.idWorkflow INNER JOIN WORKFLOW ew ON ew.idWorkflow = t.idSubWorkflow  INNER JOIN WFCLASS wfc ON wfc.idWfClass = ew.idWFClass WHERE 1=1 AND wfc.idwfAccessType = 2 AND t.idSubworkflow = @processId{{WFC_AUTHORIZATION_CLAUSE}} "
                        .Replace("{WFC_AUTHORIZATION_CLAUSE}", _metadataHelper.GetWorkflowsClause(credential));
                var dataSet = connection.RunQuery(query, "DATA");

                // FirstOrDefault yields null when no task embeds this workflow. If several tasks
                // embed it, only the first row the database returns is kept, because the query has
                // no ORDER BY.
                return dataSet.Tables["DATA"].Rows.Cast<DataRow>().Select(row => new EmbeddedProcessesItem
                {
                    TaskId = UtilCommon.UtilCommons.IsNull(row["idTask"]) ? 0 : Convert.ToInt32(row["idTask"]),
                    TaskGuid = UtilCommon.UtilCommons.IsNull(row["guidTask"]) ? "" : Convert.ToString(row["guidTask"]),
                    EmbeddedWorkflowId = UtilCommon.UtilCommons.IsNull(row["idSubWorkflow"]) ? 0 : Convert.ToInt32(row["idSubWorkflow"]),
                    EmbeddedWorkflowGuid = UtilCommon.UtilCommons.IsNull(row["guidEmbeddedWorkflow"]) ? "" : Convert.ToString(row["guidEmbeddedWorkflow"]),
                    ParentProcessGuid = UtilCommon.UtilCommons.IsNull(row["guidParentWorkflow"]) ? "" : Convert.ToString(row["guidParentWorkflow"]),
                    ParentProcessId = UtilCommon.UtilCommons.IsNull(row["idParentWorkflow"]) ? 0 : Convert.ToInt32(row["idParentWorkflow"]),
                }).ToList().FirstOrDefault();
            }
        }
    }
}
