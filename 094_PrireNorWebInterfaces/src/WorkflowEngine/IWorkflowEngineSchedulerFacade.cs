using PrireNor.Defs;
using System;
using System.Data;
using System.Xml;

namespace PrireNor.Web.Interfaces.WorkflowEngine
{
    /// <summary>
    /// Reference to an asynch execution
    /// </summary>
    public interface IAsynchExecutionRef
    {
        /// <summary>
        /// Long identifier, while case ids elsewhere in this contract are int.
        /// </summary>
        long Id { get; }
    }

    /// <summary>
    /// Interface for WorkflowEngineSchedulerFacade
    /// </summary>
    public interface IWorkflowEngineSchedulerFacade
    {
        /// <summary>
        /// Performs all pending asynch executions synchronously.
        /// </summary>
        /// <param name="credential">Credentials for performing action</param>
        void DoAsynchExecutionsJob(ICredential credential, bool keepProcessing = true);

        /// <summary>
        /// Gets the pending asynch executions.
        /// </summary>
        DataTable GetPendingAsynchExecutions();

        /// <summary>
        /// Gets a description about an asynch execution.
        /// </summary>
        IAsynchExecutionRef GetAsynchExecution(ICredential credential, int idCase, long idAsynchExecution);

        /// <summary>
        /// Performs the asynch execution.
        /// </summary>
        /// <param name="execution">Description of the execution to be executed</param>
        void PerformAsyncExecutionFromScheduler(IAsynchExecutionRef execution);

        /// <summary>
        /// Executes a specific workItem generating an error
        /// </summary>
        /// <param name="credential">Credentials</param>
        /// <param name="idCase">IdCase of the workItem</param>
        /// <param name="IdWorkItem">IdWorkItem to be Executed</param>
        /// <param name="TransitionGuid">Transition Guid</param>
        void DoTransitionError(ICredential credential, int idCase, string IdWorkItem, string TransitionGuid);

        /// <summary>
        /// Executes a specific workItem redirecting it to the error transition
        /// </summary>
        /// <param name="credential">Credentials</param>
        /// <param name="idCase">IdCase of the workItem</param>
        /// <param name="IdWorkItem">IdWorkItem to be Executed</param>
        /// <param name="TransitionGuid">Transition Guid</param>
        void DoWorkItemByIdWithErrorTransition(ICredential credential, int idCase, string IdWorkItem, string TransitionGuid);

        /// <summary>
        /// Executes a specific workItem
        /// </summary>
        /// <param name="credential">Credentials</param>
        /// <param name="idCase">IdCase of the workItem</param>
        /// <param name="idWorkItem">IdWorkItem to be Executed</param>
        void DoWorkItemById(ICredential credential, int idCase, long idWorkItem, XmlNode xmlEntities);

        /// <summary>
        /// Gets the process instance.
        /// </summary>
        /// <param name="credential">The credential.</param>
        /// <param name="idCase">The id case.</param>
        /// <returns>The process instance in xml format.</returns>
        string GetProcessInstance(ICredential credential, int idCase);

        // The work item as the rules see it (017's WorkflowEngineSchedulerFacade has it; 047's process triggers call it).
        object GetAPIWorkItem(int idCase, long idWorkitem, ICredential credential);
    }
}
