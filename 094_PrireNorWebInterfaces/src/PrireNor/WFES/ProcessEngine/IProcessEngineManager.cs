using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

using Prirenor.BusinessEntities.Processes;
using Prirenor.Metadata.Process.AdHoc;

using PrireNor.Defs;
using PrireNor.Defs.WFES;
using PrireNor.PAL;
using PrireNor.WFES.ProcessEngine.Entities;
using PrireNor.WFES.ProcessEngine.Events;
using PrireNor.Web.Interfaces.Entities.Model;
using PrireNor.Web.Interfaces.Plans.Model;

namespace PrireNor.WFES.ProcessEngine
{
    /// <summary>
    /// This interface define's Process engine manager.
    /// </summary>
    public interface IProcessEngineManager
    {
        /// <summary>
        /// Gets the id task.
        /// </summary>
        /// <param name="guidTask">The task GUID.</param>
        /// <returns></returns>
        int GetIdTask(System.Guid guidTask);

        /// <summary>
        /// Hases the start form.
        /// </summary>
        /// <param name="wfClassId">The wfClassId.</param>
        /// <returns></returns>
        TypeForm HasStartForm(int wfClassId);

        /// <summary>
        /// Hases the start form.
        /// </summary>
        /// <param name="wfClassId">The wfClassId.</param>
        /// <returns></returns>
        TypeForm HasStartForm(System.Guid wfClassId);

        /// <summary>
        /// Gets the start form id.
        /// </summary>
        /// <param name="wfClassGuid">The wfClassId.</param>
        /// <returns></returns>
        System.Guid GetStartFormId(System.Guid wfClassGuid);

        /// <summary>
        /// Gets the start form id.
        /// </summary>
        /// <param name="idWfClass">The wfClassId.</param>
        /// <returns></returns>
        System.Guid GetStartFormId(int idWfClass);

        /// <summary>
        /// This funcition says to me if the WFClass have a define a form to build offline.
        /// </summary>
        /// <param name="wfClassId">The wfClassId.</param>
        /// <returns></returns>
        bool HasOfflineForm(int wfClassId);

        /// <summary>
        /// Creates the child case.
        /// </summary>
        /// <param name="idWfClass">The id wf class.</param>
        /// <param name="credential">The credential.</param>
        /// <param name="caseScope">The case scope.</param>
        /// <param name="idParentCase">The id parent case.</param>
        /// <returns></returns>
        Case CreateCaseWithParent(int idWfClass, ICredential credential, IScopeable caseScope, int idParentCase);

        /// <summary>
        /// Creates the child case.
        /// </summary>
        /// <param name="idWfClass">The id wf class.</param>
        /// <param name="credential">The credential.</param>
        /// <param name="caseScope">The case scope.</param>
        /// <param name="idParentCase">The id parent case.</param>
        /// <param name="idParentWorkitem">The id parent workitem.</param>
        /// <returns></returns>
        Case CreateCaseWithParent(int idWfClass, ICredential credential, IScopeable caseScope, int idParentCase, long idParentWorkitem);

        /// <summary>
        /// Creates the case.
        /// </summary>
        /// <param name="idWfClass">The id wf class.</param>
        /// <param name="credential">The credential.</param>
        /// <param name="accumulatedContext">The accumulated context.</param>
        /// <returns></returns>
        Case CreateCase(int idWfClass, ICredential credential, Hashtable accumulatedContext);

        /// <summary>
        /// Creates the case.
        /// </summary>
        /// <param name="idWfClass">The wf class.</param>
        /// <param name="credential">The credential.</param>
        /// <param name="startScope">The start scope.</param>
        /// <returns></returns>
        Case CreateCase(int idWfClass, ICredential credential, IScopeable startScope);

        /// <summary>
        /// Creates the case.
        /// </summary>
        /// <param name="idWfClass">The id wf class.</param>
        /// <param name="credential">The credential.</param>
        /// <param name="accumulatedContext">The accumulated context.</param>
        /// <param name="idParentcase">The idParentcase.</param>
        /// <returns>A case</returns>
        Case CreateCase(int idWfClass, ICredential credential, Hashtable accumulatedContext, int idParentcase);

        /// <summary>
        /// Creates the case.
        /// </summary>
        /// <param name="idWfClass">The wf class.</param>
        /// <param name="credential">The credential.</param>
        /// <param name="xmlEntities">The entities xml.</param>
        /// <returns></returns>
        Case CreateCase(System.Guid idWfClass, ICredential credential, XmlNode xmlEntities);

        /// <summary>
        /// Creates the case.
        /// </summary>
        /// <param name="idWfClass">The id wf class.</param>
        /// <param name="credential">The credential.</param>
        /// <param name="accumulatedContext">The accumulated context.</param>
        /// <param name="idParentcase">The idparent case.</param>
        /// <returns>A case</returns>
        Case CreateCase(System.Guid idWfClass, ICredential credential, Hashtable accumulatedContext, int idParentcase);

        /// <summary>
        /// Adds the event suscribe.
        /// </summary>
        /// <param name="typeEventExecute">The type of the event.</param>
        void AddEventSuscribe(TypeEventExecute typeEventExecute);

        /// <summary>
        /// Gets the id wf class.
        /// </summary>
        /// <param name="wfClass">The WF class.</param>
        /// <returns></returns>
        int GetIdWfClass(Guid wfClass);

        /// <summary>
        /// Gets the GUID wf class.
        /// </summary>
        /// <param name="idCase">The id case.</param>
        /// <returns></returns>
        System.Guid GetGuidWfClass(int idCase);

        /// <summary>
        /// Gets the id active process.
        /// </summary>
        /// <param name="credential">The credential.</param>
        /// <param name="idWfClass">The id wf class.</param>
        /// <returns></returns>
        int GetIdActiveProcess(ICredential credential, int idWfClass);

        /// <summary>
        /// Gets the data activity map.
        /// </summary>
        /// <param name="radNumber">The radication number.</param>
        /// <returns></returns>
        List<ActivityMap> GetDataActivityMap(string radNumber);

        /// <summary>
        /// Does the next.
        /// </summary>
        /// <param name="credential">The credential.</param>
        /// <param name="processId">The process id.</param>
        /// <param name="workItemId">The work item id.</param>
        void DoNext(ICredential credential, int processId, long workItemId, IScopeable scope, List<int> transitionsIds, List<ActionTO> actions, List<ConstructorTO> constructors);

        /// <summary>
        /// Does the next.
        /// </summary>
        /// <param name="credential">The credential.</param>
        /// <param name="processId">The process id.</param>
        /// <param name="workItemId">The work item id.</param>
        void DoNext(ICredential credential, int processId, long workItemId);

        /// <summary>
        /// Does the next.
        /// </summary>
        /// <param name="credential">The credential.</param>
        /// <param name="processId">The process id.</param>
        /// <param name="taskId">The task id.</param>
        /// <param name="entitiesXml">The entities xml.</param>
        /// <returns>
        /// Information of proces state as an initial point
        /// </returns>
        CProcessStateVO DoNext(ICredential credential, int processId, int taskId, XmlNode entitiesXml);
        /// <summary>
        /// Gets the data activity summary.
        /// </summary>
        /// <param name="guidWorkItem">The work item GUID.</param>
        /// <returns></returns>
        ActivitySummary GetDataActivitySummary(Guid guidWorkItem);

        /// <summary>
        /// Gets the data proces map.
        /// </summary>
        /// <param name="radicationNumber">The radication number.</param>
        /// <returns></returns>
        List<ProcessMap> GetDataProcesMap(string radicationNumber);

        /// <summary>
        /// Returns the process entity's id using the wfclass id
        /// </summary>
        /// <param name="idWfClass">Teh wfclass id</param>
        /// <param name="credential">User credentials</param>
        /// <returns>the terminable object id</returns>
        int GetProcessEntityId(int idWfClass, ICredential credential);

        /// <summary>
        /// Returns the process entity's id using the wfclass id
        /// </summary>
        /// <param name="idWfClass">Teh wfclass id</param>
        /// <param name="credential">User credentials</param>
        /// <returns>the terminable object id</returns>
        int GetProcessEntityId(System.Guid idWfClass, ICredential credential);


        /// <summary>
        /// Gets the id work flow.
        /// </summary>
        /// <param name="idWorkItem">The id work item.</param>
        /// <returns></returns>
        int GetIdWorkFlow(System.Guid idWorkItem);

        /// <summary>
        /// Gets the workflow.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <returns>The workflow object</returns>
        Workflow GetWorkflow(int id);

        /// <summary>
        /// Updates the conditional task.
        /// </summary>
        /// <param name="credential">The credential.</param>
        /// <param name="idCase">The id case.</param>
        /// <param name="idTask">The id task.</param>
        /// <param name="state">The state.</param>
        void UpdateConditionalTask(ICredential credential, int idCase, int idTask, EWorkItemState state);

        /// <summary>
        /// Closes the plan case.
        /// </summary>
        /// <param name="credential">The credential.</param>
        /// <param name="idCase">The id case.</param>
        void ClosePlanCase(ICredential credential, int idCase);

        /// <summary>
        /// Aborts the plan case.
        /// </summary>
        /// <param name="credential">The credential.</param>
        /// <param name="idCase">The id case.</param>
        void AbortPlanCase(ICredential credential, int idCase);

        /// <summary>
        /// Gets the plan work items.
        /// </summary>
        /// <param name="idPlan">Identifier plan.</param>
        /// <returns>Work items for the specified plan.</returns>
        List<WorkItemPlanInfo> GetPlanWorkItems(System.Guid idPlan);

        /// <summary>
        /// Updates the work item activity.
        /// </summary>
        /// <param name="activity">The activity.</param>
        void UpdateWorkItemActivity(Activity activity);

        /// <summary>
        /// Updates the Adhoc task work item.
        /// </summary>
        /// <param name="credential">The credential.</param>
        /// <param name="activity">The activity.</param>
        void UpdateAdhocTaskWorkItem(ICredential credential, AdhocTask activity);

        /// <summary>
        /// Begins the transaction.
        /// </summary>
        /// <returns>If the transaction was created, return true, otherwise false</returns>
        bool? BeginTransaction();

        /// <summary>
        /// Commits the transaction.
        /// </summary>
        /// <param name="transactionCreated">Variable that indicates if the transaction was created.</param>
        /// <param name="idCase">The id case.</param>
        /// <param name="credential">The credential.</param>
        void CommitTransaction(bool? transactionCreated, int idCase, ICredential credential);

        /// <summary>
        /// Rolls the back transaction.
        /// </summary>
        /// <param name="idCase">The id case.</param>
        /// <param name="transactionCreated">Variable that indicates if the transaction was created.</param>
        void RollBackTransaction(int idCase, bool? transactionCreated);

        /// <summary>
        /// Creates the plan case.
        /// </summary>
        /// <param name="idPlan">Identifier plan.</param>
        /// <param name="credential">The credentials.</param>
        /// <param name="idParentWorkFlow">The id parent work flow.</param>
        /// <param name="parentWorkItem">The id parent work item.</param>
        /// <returns></returns>
        Case CreatePlanCase(System.Guid idPlan, ICredential credential, int idParentWorkFlow, System.Guid parentWorkItem);

        /// <summary>
        /// Gets the initial scope API.
        /// </summary>
        /// <param name="credential">The credential.</param>
        /// <param name="scope">The scope.</param>
        /// <returns></returns>
        object GetInitialScopeApi(ICredential credential, IScopeable scope);

        /// <summary>
        /// Determines whether [is open workitem] [the specified id case].
        /// </summary>
        /// <param name="idCase">The id case.</param>
        /// <param name="idWorkItem">The id work item.</param>
        /// <param name="itemStates">The item states.</param>
        /// <returns>
        ///   <c>true</c> if [is open workitem] [the specified id case]; otherwise, <c>false</c>.
        /// </returns>
        bool IsOpenWorkitem(int idCase, long idWorkItem, Dictionary<int, EWorkItemState> itemStates);

        /// <summary>
        /// Gets the state of the workitem.
        /// </summary>
        /// <param name="idCase">The id case.</param>
        /// <param name="idWorkitem">The id workitem.</param>
        /// <returns></returns>
        EWorkItemState GetWorkitemState(int idCase, long idWorkitem);

        /// <summary>
        /// Gets the id case from instance.
        /// </summary>
        /// <param name="guidEntity">The GUID entity.</param>
        /// <param name="surrogateKeyValue">The surrogate key value.</param>
        /// <returns></returns>
        long? GetIdCaseFromInstance(System.Guid guidEntity, long surrogateKeyValue);

        /// <summary>
        /// Adds an extra activity, identified by its GUID, to a plan case that already exists.
        /// </summary>
        void CreateAditionalActivityForPlan(ICredential credential, int idCase, System.Guid newActivity);

        /// <summary>
        /// Gets the id case by id work item.
        /// </summary>
        /// <param name="idWorkItemint">The id work itemint.</param>
        /// <returns></returns>
        int GetIdCaseByIdWorkItem(long idWorkItemint);

        /// <summary>
        /// Creates the adhoc process case.
        /// </summary>
        /// <param name="idAdhocProcess">Identifier adhoc process.</param>
        /// <param name="credential">The credential.</param>
        /// <returns></returns>
        Case CreateAdhocProcessCase(System.Guid idAdhocProcess, ICredential credential);

        /// <summary>
        /// Whether the form must be shown offline (017's engine asks the specific form service).
        /// </summary>
        bool GetForceOffline(bool isOffline);
    }
}
