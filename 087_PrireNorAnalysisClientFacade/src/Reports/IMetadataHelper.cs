/*
 * Metadata lookup contract for analysis queries: name checks for counters and stopwatches,
 * conversions between ids and guids for tasks, workflows and workflow classes, dimension paths,
 * estimated durations, parametric entity keys and columns, and the workflow clause for a
 * credential.
 */
using System.Collections.Generic;
using PrireNor.Defs;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    internal interface IMetadataHelper
    {
        /// <summary>
        /// idCounter is nullable and defaults to null, so callers may omit it; StopWatchNameExists
        /// takes idStopWatch the same way.
        /// </summary>
        bool CounterNameExists(string Name, int userId, int idProcess, int? idCounter = null);

        bool StopWatchNameExists(string Name, int userId, int idProcess, int? idStopWatch = null);

        bool IsReplicatedTable(string tableName);

        int GetTaskIdFromGuid(string guid);

        int GetWfClassIdFromWorkflowId(int idworkflow);

        string GetWfClassGuidFromWorkflowId(int idworkflow);

        int GetWorkflowIdFromGuid(string guid);

        double GetEstimateDurationByProcess(int processId);

        double GetEstimateDurationByProcess(string processGuid);

        /// <summary>
        /// System dimension paths resolve from an integer id or a Guid, fixed dimension paths only
        /// from a Guid, and user dimension paths only from an integer id.
        /// </summary>
        string GetSystemDimensionPathById(int dimensionId);

        string GetSystemDimensionPathById(System.Guid dimensionGuid);
        
        string GetFixedDimensionPathById(System.Guid dimensionGuid);

        string GetUserDimensionPathById(int dimensionId);

        /// <summary>
        /// This method returns the text clause that defined the 
        /// process ids to be queried in order to get process info.
        /// </summary>
        /// <param name="credential">
        /// The user credential.
        /// </param>
        /// <returns>
        /// The process id clause.
        /// </returns>
        string GetWorkflowsClause(ICredential credential);

        string GetParametricEntityPrimaryKeyFromIdEnt(int idEnt);

        string GetParametricEntityPrimaryKeyFromName(string tableName);

        List<string> GetColumnsFromTableName(string entName);

        EntityHelperModel GetEntityModel(string entName);

        List<string> GetGuidsFromAuthorizedWorkflows(List<int> wfclassIds);

        WorkflowInformationModel GetEmbeddedProcessInfo(int workflowId);

        bool ParametricEntityHasEntityKey(int id);
    }
}
