/*
 * Answers process-definition and path queries as JSON strings: each method passes its arguments to
 * the injected workflow engine query and serializes the result with Json.NET. Its only state is
 * that query object.
 */
using Prirenor.Injection.Attributes;
using Newtonsoft.Json;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    /// <summary>
    /// Process definition manager
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class ProcessDefinitionManager : IProcessDefinitionManager
    {
        /// <summary>
        /// Set once by the constructor and used by every method.
        /// </summary>
        private readonly IWorkflowEngineQuery _workflowEngineQuery;

        /// <summary>
        /// Process management constructor
        /// </summary>
        /// <param name="workflowEngineQuery">Workflow engine query</param>
        public ProcessDefinitionManager(IWorkflowEngineQuery workflowEngineQuery)
        {
            _workflowEngineQuery = workflowEngineQuery;
        }

        /// <see cref="IProcessDefinitionManager"/>
        public string GetProcessDefinition(int idProcess)
        {
            // Serializes without indentation, giving a single-line string.
            return JsonConvert.SerializeObject(_workflowEngineQuery.GetProcessDefinition(idProcess), Formatting.None);
        }

        /// <see cref="IProcessDefinitionManager"/>
        public string GetProcessGraphicInfoDefinition(int idProcess)
        {
            return JsonConvert.SerializeObject(_workflowEngineQuery.GetProcessGraphicInfo(idProcess), Formatting.None);
        }

        public string GetAllPathsFromTask(int idProcess, string taskFrom, string taskTo)
        {
            // Task arguments are passed through unchanged; any lookup of them happens in the query
            // object.
            return JsonConvert.SerializeObject(_workflowEngineQuery.GetPossiblePaths(idProcess, taskFrom, taskTo));
        }
    }
}
