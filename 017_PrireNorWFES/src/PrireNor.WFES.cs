using Vision.Web.Integration.SAPConnector.SAPClasses.VOs;
using Vision.Web.Integration.SAPConnector.SAPClasses;
namespace PrireNor.WFES
{
	using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.Diagnostics;
    using System.Linq;
    using System.Xml;
    using PrireNor.Authentication;
    using PrireNor.Defs;
    using PrireNor.Defs.WFES;
    using PrireNor.EntityManager;
    using PrireNor.Organization;
    using PrireNor.Web.Interfaces.Plans.Model;
    using PrireNor.WFES.ProcessEngine.Entities;
    using Prirenor.BusinessEntities.Processes;
    using Prirenor.Metadata.Process.Catalog;

	/// <summary>
    /// Class to manage multiInstance properties to be shared amonge Entity and relational instance chain
    /// </summary>
    internal interface IMultiInstance
    {
	    /// <summary>
	    /// Gets the xpath for the attributes to modify
	    /// </summary>
	    /// <value>The xpath for the attributes to modify.</value>
	    string MultiInstanceXPath { get; set; }

	    /// <summary>
	    /// Gets the ID of the attribute to modify
	    /// </summary>
	    /// <value>The ID of the attribute to modify.</value>
	    int IdMultiInstanceProperty { get; set; }

	    /// <summary>
	    /// Gets a value indicating whether this multiInstance is sequential
	    /// </summary>
	    /// <value><c>true</c> if this multiInstance is sequential; otherwise, <c>false</c>.</value>
	    bool IsSequential { get; set; }

	    /// <summary>
	    /// Gets the xpath for the loop cardinality to use
	    /// </summary>
	    /// <value>The xpath for the loop cardinality to use.</value>
	    string LoopCardinalityXPath { get; set; }

	    /// <summary>
	    /// Gets the integer value of the loop cardinality (if not specified use LoopCardinalityType)
	    /// </summary>
	    /// <value>The integer value of the loop cardinality.</value>
	    int? LoopCardinalityInteger { get; set; }

	    /// <summary>
	    /// Gets the way to specify the loop cardinality (by a value, a xpath or a parameter)
	    /// </summary>
	    /// <value>The type of the loop cardinality.</value>
	    MultInstanceCardinalityType LoopCardinalityType { get; set; }

	    /// <summary>
	    /// Gets the id of the attribute to order by
	    /// </summary>
	    /// <value>The attribute to order by.</value>
	    int OrderByAttrib { get; set; }

	    /// <summary>
	    /// Gets the order in which to return the results
	    /// </summary>
	    /// <value>The direction of the search.</value>
	    int OrderDirection { get; set; }

	    /// <summary>
	    /// Gets a value indicating whether this instance can clear previous data from previous multiInstance nodes
	    /// </summary>
	    /// <value><c>true</c> if [clear previous]; otherwise, <c>false</c>.</value>
	    bool CanClearPrevious { get; set; }

	    /// <summary>
	    /// Gets the target xpath for the multiInstance results
	    /// </summary>
	    /// <value>The target for the multiInstance results.</value>
	    string TargetXPath { get; set; }
    }

	/// <summary>
    /// Interface to model a Process Instance into WFE
    /// </summary>
    public interface IProcess
    {
    	/// <summary>
    	/// Gets the process identifier.
    	/// </summary>
    	/// <value>As <see cref="int"/>.</value>
    	int Id { get; }

    	/// <summary>
    	/// Gets the parent process id.
    	/// </summary>
    	/// <value>As <see cref="int"/>.</value>
    	int ParentProcessId { get; }

    	/// <summary>
    	/// Gets the radication number.
    	/// </summary>
    	/// <value>As <see cref="string"/>.</value>
    	string RadicationNumber { get; }

    	/// <summary>
    	/// Gets the process definition.
    	/// </summary>
    	/// <value>As <see cref="CProcessDefinition"/>.</value>
    	CProcessDefinition ProcessDefinition { get; }

    	/// <summary>
    	/// Gets the id caseaccess.
    	/// </summary>
    	/// <value>As a <c>int?</c>.</value>
    	int? IdCaseAccess { get; }

    	/// <summary>
    	/// Gets the user.
    	/// </summary>
    	/// <param name="iUserId">The user identifier.</param>
    	/// <returns>As <see cref="CUser"/>..</returns>
    	CUser getUser(int iUserId);
    }

    /// <summary>
	/// Interface for ProcessDefinition services
	/// </summary>
	public interface IProcessDefinitionServices
	{
		/// <summary>
		/// Return all process definition list
		/// </summary>
		/// <param name="status">The status of definition.</param>
		/// <returns>As <see cref="ArrayList"/>.</returns>
		ArrayList getAllProcessDefinitionList(EStatus status);

		/// <summary>
		/// Gets the process definition by wf class unique identifier.
		/// </summary>
		/// <param name="wfClassGuid">The wf class unique identifier.</param>
		/// <returns>As <see cref="CProcessDefinition"/>.</returns>
		CProcessDefinition getProcessDefinitionByWfClassGuid(Guid wfClassGuid);

		/// <summary>
		/// Return process definition from app
		/// </summary>
		/// <param name="iAppId">The application identifier.</param>
		/// <param name="status">The status.</param>
		/// <returns>As <see cref="ArrayList"/>.</returns>
		ArrayList getAppProcessDefinitionList(int iAppId, EStatus status);


		/// <summary>
		/// Return process definition list
		/// </summary>
		/// <param name="iProcDefClassId">The process definition class identifier.</param>
		/// <param name="status">the Status.</param>
		/// <returns>As <see cref="ArrayList"/>.</returns>
		ArrayList getProcessDefinitionList(int iProcDefClassId, EStatus status);

		/// <summary>
		/// Return process definition
		/// </summary>
		/// <param name="credential">The credentials.</param>
		/// <param name="iProcDefClassId">The process definition class identifier.</param>
		/// <returns>As <see cref="CProcessDefinition"/>.</returns>
		CProcessDefinition getProcessDefinition(CCredential credential, int iProcDefClassId);

		/// <summary>
		/// Return process definition
		/// </summary>
		/// <param name="iProcDefClassId">The process definition class identifier.</param>
		/// <returns>As <see cref="CProcessDefinition"/>.</returns>
		CProcessDefinition getProcessDefinition(int iProcDefClassId);

		/// <summary>
		/// Return process definition
		/// </summary>
		/// <param name="credential">The credentials.</param>
		/// <param name="iProcDefClassId">The process definition class identifier.</param>
		/// <param name="status">the Status.</param>
		/// <returns>As <see cref="CProcessDefinition"/>.</returns>
		CProcessDefinition getProcessDefinition(CCredential credential, int iProcDefClassId, EStatus status);

		/// <summary>
		/// Return process definition
		/// </summary>
		/// <param name="iProcDefClassId">Id process definition (class identifier).</param>
		/// <param name="status">The definition status in WF.</param>
		/// <returns>As <see cref="CProcessDefinition"/>.</returns>
		CProcessDefinition getProcessDefinition(int iProcDefClassId, EStatus status);

		/// <summary>
		/// Return the plan definition.
		/// </summary>
		/// <param name="idPlan">The id plan.</param>
		/// <param name="idWorkFlowParentPlan">The id work flow parent plan.</param>
		/// <returns>As <see cref="CProcessDefinition"/>.</returns>
		CProcessDefinition GetPlanDefinition(Guid idPlan, int idWorkFlowParentPlan);

		/// <summary>
		/// Gets the adhoc process definition.
		/// </summary>
		/// <param name="idAdhocProcess">The adhoc process unique identifier.</param>
		/// <returns>As <see cref="CProcessDefinition"/>.</returns>
		CProcessDefinition GetAdhocProcessDefinition(Guid idAdhocProcess);

		/// <summary>
		/// Return process definition from process definition id
		/// </summary>
		/// <param name="credential">The credentials.</param>
		/// <param name="iProcDefId">The process definition identifier.</param>
		/// <returns>As <see cref="CProcessDefinition"/>.</returns>
		CProcessDefinition GetExactProcessDefinition(CCredential credential, int iProcDefId);

		/// <summary>
		/// Gets the exact process definition.
		/// </summary>
		/// <param name="iProcDefId">The process definition identifier.</param>
		/// <returns>As <see cref="CProcessDefinition"/>.</returns>
		CProcessDefinition GetExactProcessDefinition(int iProcDefId);

		/// <summary>
		/// Return process definition from process definition id
		/// </summary>
		/// <param name="credential">The credentials.</param>
		/// <param name="iProcDefId">The process definition identifier.</param>
		/// <param name="idWFClass">The identifier wf class.</param>
		/// <returns>As <see cref="CProcessDefinition"/>.</returns>
		CProcessDefinition getExactProcessDefinition(CCredential credential, int iProcDefId, int idWFClass);

        /// <summary>
        /// Return the process definition from task
        /// </summary>
		/// <param name="iTaskId">The identifier task.</param>
        /// <returns>As <see cref="CProcessDefinition"/>.</returns>
        CProcessDefinition getProcessDefinitionFromTask(int iTaskId);

        /// <summary>
        /// Return the process definition from work itemflat
        /// </summary>
		/// <param name="wiflat">The work item flat.</param>
        /// <returns>As <see cref="CProcessDefinition"/>.</returns>
        CProcessDefinition getProcessDefinitionFromWorkitemFlat(CWorkItemFlat wiflat);

        /// <summary>
        /// Method to get a cache of processDefinitions index by idCase
        /// </summary>
        /// <param name="witsFlat">Work items flat</param>
        /// <returns>ProcessDefinitions  indexed by IdCase</returns>
        IReadOnlyDictionary<long, CProcessDefinition> GetProcessDefinitionFromWorkitemsFlat(List<CWorkItemFlat> witsFlat);
        /// <summary>
        /// Returns a list of list of T.
        /// </summary>
        /// <typeparam name="T">Initial type.</typeparam>
        /// <param name="source">The source.</param>
        /// <param name="chunkSize">Size of the chunk.</param>
        /// <returns>Chunks of T.</returns>
        List<List<T>> ChunkBy<T>(IEnumerable<T> source, int chunkSize);

		/// <summary>
		/// Return the process definition from transition
		/// </summary>
		/// <param name="iTransitionId">The identifier transition.</param>
		/// <returns>As <see cref="CProcessDefinition"/>.</returns>
		CProcessDefinition getProcessDefinitionFromTransition(int iTransitionId);

		/// <summary>
		/// Return all applications
		/// </summary>
		/// <returns>As <see cref="CApplicationCollection"/>.</returns>
		CApplicationCollection getApplications();

		/// <summary>
		/// Gets the application by process entity.
		/// </summary>
		/// <param name="idEnt">The process entity identifier.</param>
		/// <returns>As <see cref="CApplicationCollection"/>.</returns>
		CApplicationCollection GetApplicationByProcessEntity(int idEnt);

		/// <summary>
		/// Return all applications
		/// </summary>
		/// <param name="Localize">if set to <c>true</c> [localize].</param>
		/// <returns>As <see cref="CApplicationCollection"/>.</returns>
		CApplicationCollection getApplications(bool Localize);

		/// <summary>
		/// Return application info by id
		/// </summary>
		/// <param name="idApplication">The application identifier.</param>
		/// <returns>As <see cref="CApplicationVO"/>.</returns>
		CApplicationVO getApplicationById(int idApplication);

		/// <summary>
		/// Return application categories
		/// </summary>
		/// <param name="sApplicationName">The application name.</param>
		/// <returns>As <see cref="CCategoryCollection"/>.</returns>
		CCategoryCollection getCategories(string sApplicationName);

		/// <summary>
		/// Return all categories
		/// </summary>
		/// <param name="sApplicationName">The application name.</param>
		/// <param name="cultureName">The name of the culture.</param>
		/// <returns>As <see cref="CCategoryCollection"/>.</returns>
		CCategoryCollection getCategories(string sApplicationName, string cultureName);

		/// <summary>
		/// Return workflow classes
		/// </summary>
		/// <param name="sCategoryName">The category name.</param>
		/// <returns>As <see cref="CWorkflowClassesCollection"/>.</returns>
		CWorkflowClassesCollection getWorkflowClasses(string sCategoryName);

		/// <summary>
		/// Return directly a process definition id
		/// </summary>
		/// <param name="sProcDefName">The process definition.</param>
		/// <returns>As <see cref="int"/>.</returns>
		int getProcessDefinitionId(string sProcDefName);

		/// <summary>
		/// Return directly a process definition id
		/// </summary>
		/// <param name="sProcDefName">The process definition name.</param>
		/// <returns>As <see cref="System.Guid"/>.</returns>
		System.Guid getProcessDefinitionGuid(string sProcDefName);

        /// <summary>
        /// Processes the workflow qualmatic.
        /// </summary>
        /// <param name="propertiesSupplierFunc">Property supplier function.</param>
        /// <param name="workflow">The workflow.</param>
        /// <returns>The Guid of the next selected workflow</returns>
		Guid? RuleOnAbort(Func<Guid, ProcessOverridablePropertiesCatalog> propertiesSupplierFunc, Guid workflow);

        /// <summary>
        /// Gets the user tasks by process.
        /// </summary>
        /// <param name="wfClassGuid">The workflow class unique identifier.</param>
        /// <returns>As <see cref="DataTable"/>.</returns>
        DataTable GetUserTasksByProcess(Guid wfClassGuid);

        /// <summary>
        /// Gets the user tasks by process.
        /// </summary>
        /// <param name="wfClassId">The workflow class unique identifier.</param>
        /// <returns>As <see cref="DataTable"/>.</returns>
        DataTable GetUserTasksByProcess(int wfClassId);
	}

	/// <summary>
	/// Interface between WorkFlowServices and WorkFlowProcessEngine
	/// </summary>
	public interface IWFManager
	{
		/// <summary>
		/// Return all process definition list
		/// </summary>
		/// <param name="credential">The credentials.</param>
		/// <param name="status">The status of definition.</param>
		/// <returns>As <see cref="ArrayList"/>.</returns>
		ArrayList getAllProcessDefinitionList(CCredential credential, EStatus status);

		/// <summary>
		/// Return process definition from app
		/// </summary>
		/// <param name="credential">The credentials.</param>
		/// <param name="iAppId">The application identifier.</param>
		/// <param name="status">The status of definition.</param>
		/// <returns>As <see cref="ArrayList"/>.</returns>
		ArrayList getAppProcessDefinitionList(CCredential credential, int iAppId, EStatus status);

		/// <summary>
		/// Return process definition list
		/// </summary>
		/// <param name="credential">The credentials.</param>
		/// <param name="iProcDefClassId">The definition process class identifier.</param>
		/// <param name="status">the Status.</param>
		/// <returns>As <see cref="ArrayList"/>.</returns>
		ArrayList getProcessDefinitionList(CCredential credential, int iProcDefClassId, EStatus status);

		/// <summary>
		/// Return process definition from class id
		/// </summary>
		/// <param name="credential">The credentials.</param>
		/// <param name="iProcDefClassId">The format process class identifier.</param>
		/// <returns>As <see cref="CProcessDefinition"/>.</returns>
		CProcessDefinition getProcessDefinition(CCredential credential, int iProcDefClassId);

		/// <summary>
		/// Return process definition from process definition id
		/// </summary>
		/// <param name="credential">The credentials.</param>
		/// <param name="iProcDefId">The process definition identifier.</param>
		/// <returns>As <see cref="CProcessDefinition"/>.</returns>
		CProcessDefinition getExactProcessDefinition(CCredential credential, int iProcDefId);

		/// <summary>
		/// Create process instance
		/// </summary>
		/// <param name="credential">The credentials.</param>
		/// <param name="iProcDefId">The process definition identifier.</param>
		/// <param name="htProperties">The htProperties.</param>
		/// <returns>
		/// As integer, the process identifier.
		/// </returns>
		int createProcessInstanceInt(CCredential credential, int iProcDefId, Hashtable htProperties);

		/// <summary>
		/// Returns the idProcess from a radnumber
		/// </summary>
		/// <param name="credential">The credentials.</param>
		/// <param name="sRadNumber">The string that contains the radication number.</param>
		/// <returns>The idProcess.</returns>
		int getProcessId(CCredential credential, string sRadNumber);

		/// <summary>
		/// Return process
		/// </summary>
		/// <param name="credential">The credentials.</param>
		/// <param name="iProcId">The process identifier.</param>
		/// <returns>Process state.</returns>
		CProcess getProcessInstance(CCredential credential, int iProcId);

		/// <summary>
		/// Return process
		/// </summary>
		/// <param name="credential">The credentials.</param>
		/// <param name="sRadNumber">The string that contains the radication number.</param>
		/// <returns>Process state.</returns>
		CProcess getProcessInstance(CCredential credential, string sRadNumber);

		/// <summary>
		/// Return process
		/// </summary>
		/// <param name="credential">The credentials.</param>
		/// <param name="caseGuid">The case identifier.</param>
		/// <returns>Process state.</returns>
		CProcess getProcessInstanceFromGuid(CCredential credential, Guid caseGuid);

		/// <summary>
		/// Abort a process instance
		/// </summary>
		/// <param name="credential">The credentials.</param>
		/// <param name="iProcId">The process identifier.</param>
		/// <returns>The result.</returns>
		CProcessVO abortProcessInstance(CCredential credential, int iProcId);

		/// <summary>
		/// Suspend a process instance
		/// </summary>
		/// <param name="credential">The credentials.</param>
		/// <param name="iProcId">The process identifier.</param>
		/// <param name="eSuspendResumeOptions">The e suspend resume options.</param>
		/// <returns>The result.</returns>
		CProcessVO suspendProcessInstance(CCredential credential, int iProcId, EProcessSuspendResumeOptions eSuspendResumeOptions);

		/// <summary>
		/// Resume a process instance
		/// </summary>
		/// <param name="credential">The credentials.</param>
		/// <param name="iProcId">The process identifier.</param>
		/// <param name="eSuspendResumeOptions">The e suspend resume options.</param>
		/// <returns>The result.</returns>
		CProcessVO resumeProcessInstance(CCredential credential, int iProcId, EProcessSuspendResumeOptions eSuspendResumeOptions);
		
		/// <summary>
		/// Return process instance list
		/// </summary>
		/// <param name="credential">The credentials.</param>
		/// <param name="iAppId">The application identifier.</param>
		/// <param name="sFilters">The filters.</param>
		/// <returns>As <see cref="ArrayList"/>.</returns>
		ArrayList getProcessInstanceList(CCredential credential, int iAppId, string sFilters);

		/// <summary>
		/// Return process instance list
		/// </summary>
		/// <param name="credential">The credentials.</param>
		/// <param name="iAppId">The application identifier.</param>
		/// <param name="filters">The filters.</param>
		/// <returns>As <see cref="ArrayList"/>.</returns>
		ArrayList getProcessInstanceList(CCredential credential, int iAppId, object[,] filters);

		/// <summary>
		/// Return process instance list
		/// </summary>
		/// <param name="credential">The credentials.</param>
		/// <param name="iAppId">The application identifier.</param>
		/// <param name="filters">The filters.</param>
		/// <returns>As <see cref="ArrayList"/>.</returns>
		ArrayList getProcessInstanceList(CCredential credential, int iAppId, Hashtable filters);

		/// <summary>
		/// Run an event in the process
		/// </summary>
		/// <param name="credential">The credentials.</param>
		/// <param name="iProcId">The process identifier.</param>
		/// <param name="sEventName">The event name.</param>
		/// <param name="htProperties">The ht properties.</param>
		/// <returns>As <see cref="CProcess"/>.</returns>
		CProcess setEvent(CCredential credential, int iProcId, string sEventName, Hashtable htProperties);

		/// <summary>
		/// Perform an event using an event task id
		/// </summary>
		/// <param name="credential">The credentials.</param>
		/// <param name="iProcId">The process identifier.</param>
		/// <param name="iTaskId">The identifier task.</param>
		/// <param name="htProperties">The ht properties.</param>
		/// <returns>As <see cref="CProcess"/>.</returns>
		CProcess setEvent(CCredential credential, int iProcId, int iTaskId, Hashtable htProperties);
		/// <summary>
		/// Return process events
		/// </summary>
		/// <param name="credential">The credentials.</param>
		/// <returns>As <see cref="DataTable"/>.</returns>
		DataTable getEvents(CCredential credential);

		/// <summary>
		/// Return process events given a case identifier
		/// </summary>
		/// <param name="credential">The credentials.</param>
		/// <param name="iProcId">The process identifier.</param>
		/// <returns>As <see cref="DataTable"/>.</returns>
		DataTable getProcessEvents(CCredential credential, int iProcId);

		/// <summary>
		/// Gets the events.
		/// </summary>
		/// <param name="credential">The credentials.</param>
		/// <param name="sEventName">Name of the s event.</param>
		/// <returns>As <see cref="DataTable"/>.</returns>
		DataTable getEvents(CCredential credential, string sEventName);

		/// <summary>
		/// Return process events given a event task id
		/// </summary>
		/// <param name="credential">The credentials.</param>
		/// <param name="iTaskId">The identifier task.</param>
		/// <returns>As <see cref="DataTable"/>.</returns>
		DataTable getEvents(CCredential credential, int iTaskId);

		/// <summary>
		/// Run event process instance
		/// </summary>
		/// <param name="credential">The credentials.</param>
		/// <param name="iProcId">The process identifier.</param>
		/// <param name="sEventName">The event name.</param>
		/// <param name="appEntity">The application entity.</param>
		/// <returns>As <see cref="CProcess"/>.</returns>
		CProcess setEvent(CCredential credential, int iProcId, string sEventName, CEntity appEntity);

		/// <summary>
		/// Perform event process instance given a Event task id
		/// </summary>
		/// <param name="credential">The credentials.</param>
		/// <param name="iProcId">The process identifier.</param>
		/// <param name="iTaskId">The identifier task.</param>
		/// <param name="appEntity">The application entity.</param>
		/// <returns>As <see cref="CProcess"/>.</returns>
		CProcess setEvent(CCredential credential, int iProcId, int iTaskId, CEntity appEntity);

		/// <summary>
		/// Get all user items
		/// </summary>
		/// <param name="credential">The credentials.</param>
		/// <returns>As <see cref="ArrayList"/>.</returns>
		ArrayList getMyAllWorkItemList(CCredential credential);

		/// <summary>
		/// Return user work items of specific application
		/// </summary>
		/// <param name="credential">The credentials.</param>
		/// <param name="iAppId">The application identifier.</param>
		/// <returns>As <see cref="ArrayList"/>.</returns>
		ArrayList getMyAppWorkItemList(CCredential credential, int iAppId);

		/// <summary>
		/// Return work items
		/// </summary>
		/// <param name="credential">The credentials.</param>
		/// <param name="iProcDefId">The process definition identifier.</param>
		/// <returns>As <see cref="ArrayList"/>.</returns>
		ArrayList getMyWFWorkItemList(CCredential credential, int iProcDefId);


		/// <summary>
		/// Return work item of specific process
		/// </summary>
		/// <param name="credential">The credentials.</param>
		/// <param name="process">The process.</param>
		/// <returns>As <see cref="ArrayList"/>.</returns>
		ArrayList getMyProcWorkItemList(CCredential credential, CProcess process);

		/// <summary>
		/// Activates a work item
		/// </summary>
		/// <param name="credential">The credentials.</param>
		/// <param name="iProcId">The process identifier.</param>
		/// <param name="iTaskId">The identifier task.</param>
		void activateWorkItem(CCredential credential, int iProcId, int iTaskId);

		/// <summary>
		/// Activates a work item using its CWorkItem identifier
		/// </summary>
		/// <param name="credential">The credentials.</param>
		/// <param name="iProcId">The process identifier.</param>
		/// <param name="idWorkitem">The identifier workitem.</param>
		void activateWorkItemById(CCredential credential, int iProcId, long idWorkitem);

		/// <summary>
		/// Do a work item
		/// </summary>
		/// <param name="credential">The credentials.</param>
		/// <param name="iProcId">The process identifier.</param>
		/// <param name="iTaskId">The identifier task.</param>
		/// <param name="htProperties">The ht properties.</param>
		/// <returns>
		/// Process state.
		/// </returns>
		CProcess doWorkItem(CCredential credential, int iProcId, int iTaskId, Hashtable htProperties);

		/// <summary>
		/// Do a work item
		/// </summary>
		/// <param name="credential">The credentials.</param>
		/// <param name="iProcId">The process identifier.</param>
		/// <param name="iTaskId">The identifier task.</param>
		/// <returns>Process state.</returns>
		CProcess doWorkItem(CCredential credential, int iProcId, int iTaskId);

		/// <summary>
		/// Perform back to a worItem
		/// </summary>
		/// <param name="credential">The credentials.</param>
		/// <param name="iProcId">The process identifier.</param>
		/// <param name="iTaskId">The identifier task.</param>
		/// <returns>As <see cref="CProcess"/>.</returns>
		CProcess backWorkItem(CCredential credential, int iProcId, int iTaskId);

		/// <summary>
		/// Assign a workitem
		/// </summary>
		/// <param name="credential">The credentials.</param>
		/// <param name="iProcId">The process identifier.</param>
		/// <param name="iTaskId">The identifier task.</param>
		/// <param name="iNewUserId">New user identifier.</param>
		/// <param name="bReplace">if set to <c>true</c> [replace].</param>
		void assignWorkItem(CCredential credential, int iProcId, int iTaskId, int iNewUserId, bool bReplace);

		/// <summary>
		/// Assign a workitem by identifier
		/// </summary>
		/// <param name="credential">The credentials.</param>
		/// <param name="iProcId">The idCase case identifier.</param>
		/// <param name="idWorkitem">The idWorkitem Workitem identifier.</param>
		/// <param name="iNewUserId">New user identifier.</param>
		/// <param name="bReplace">if set to <c>true</c> [replace].</param>
		/// <param name="validateRequesterUser">Boolean to determine if the request user will be validated</param>
        /// <param name="logAssignation">if set to <c>true</c> [log assignation].</param>
        CWorkItemVO assignWorkItemById(CCredential credential, int iProcId, long idWorkitem, int iNewUserId, bool bReplace, bool validateRequesterUser, bool logAssignation = true);

		/// <summary>
		/// Save a work item
		/// </summary>
		/// <param name="credential">The credentials.</param>
		/// <param name="iProcId">The process identifier.</param>
		/// <param name="idWorkitem">The identifier workitem.</param>
		/// <param name="htProperties">The ht properties.</param>
		/// <returns>As <see cref="CProcess"/>.</returns>
		CProcess saveWorkItem(CCredential credential, int iProcId, long idWorkitem, Hashtable htProperties);

		/// <summary>
		/// Returns a workitem of a certain task in a process
		/// </summary>
		/// <param name="credential">The credentials.</param>
		/// <param name="iProcId">The process identifier.</param>
		/// <param name="iTaskId">The identifier task.</param>
		/// <returns>As <see cref="CWorkItem"/>.</returns>
		CWorkItem getWorkItem(CCredential credential, int iProcId, int iTaskId);

		/// <summary>
		/// Do a work item using a pass entity
		/// </summary>
		/// <param name="credential">The credentials.</param>
		/// <param name="iProcId">The process identifier.</param>
		/// <param name="iTaskId">The identifier task.</param>
		/// <param name="appEntity">The application entity.</param>
		/// <returns>As <see cref="CProcess"/>.</returns>
		CProcess doWorkItem(CCredential credential, int iProcId, int iTaskId, CEntity appEntity);

		/// <summary>
		/// Save a work item using a passed entity
		/// </summary>
		/// <param name="credential">The credentials.</param>
		/// <param name="iProcId">The process identifier.</param>
		/// <param name="idWorkitem">The identifier workitem.</param>
		/// <param name="appEntity">The application entity.</param>
		/// <returns>As <see cref="CProcess"/>.</returns>
		CProcess saveWorkItem(CCredential credential, int iProcId, long idWorkitem, CEntity appEntity);
	}

    /// <summary>
    /// Internal bridge that the engine uses to create cases and to drive transactions and scopes.
    /// BeginTransaction returns whether it opened the transaction. That flag must be passed back to
    /// CommitTransaction or RollBackTransaction so that only the call that opened a transaction
    /// closes it; a nested caller that did not open it must leave the outer transaction alone.
    /// </summary>
    internal interface IWorkFlowManagerProxy
    {
        /// <summary>
        /// Method to create a new process with a parent workitem
        /// ::NOTE:: This method creates a new transaction and does not shares its
        /// Transaction within the activity execution transaction. 
        /// Therefore this method will cause deadlock during its execution on 
        /// some databases. Besides you must handle manually Rollback or Commit in case
        /// you are using this method to create a new process, otherwise bad things will
        /// happend. We recommend in this case to use CreateExceptionParentCase 
        /// 
        /// </summary>
        /// <returns>Recognition code.</returns>
        Case CreateCase(int idWfClass, ICredential credential, Hashtable accumulatedContext);

        /// <summary>
        /// Method to create a new process passing the xml directly.
        /// </summary>
        /// <returns>Recognition code.</returns>
        Case CreateCase(int idWfClass, ICredential credential, XmlNode entitiesXml);

        /// <summary>
        /// Method to create a new process passing the xml directly.
        /// </summary>
        /// <returns>Recognition code.</returns>
        Case CreateCase(int idWfClass, ICredential credential, XmlNode entitiesXml, int organizationIdNewCase);

        /// <summary>
        /// Create a case from an Activity
        /// </summary>
        /// <param name="idWfClass">Id of the new case to create</param>
        /// <param name="credential"> credentials to user</param>
        /// <param name="accumulatedContext">valores a establecer en la nueva instancia </param>
        /// <param name="idParentcase">Id parent case to assign exception to this</param>
        /// <returns>Recognition code.</returns>
        Case CreateCase(int idWfClass, ICredential credential, Hashtable accumulatedContext, int idParentcase);

        /// <summary>
        /// Retrieves the ProcessDefintion by specified init Entity.
        /// </summary>
        CProcessDefinition GetProcessDefinition(int idWfClass, ICredential credential);

        /// <summary>
        /// Method to initialize a process
        /// </summary>
        /// <returns>inicialize case.</returns>
        Case CreateProcess(ProcessEngine.Entities.Process procDef, EPriority priority, ESeverity severity, int parentProcessId, int parentTaskId, long idParentWorkItem, ESubProcessType subProcessType, ICredential credential, PAL.IScopeable startScope, object timerTask);

        /// <summary>
        /// Opens a transaction and returns a boolean indicating wether transaction was created
        /// </summary>
        /// <returns>Boolean.</returns>
        bool BeginTransaction();

        /// <summary>
        /// Commits a full session transaction
        /// </summary>
        /// <param name="transactionCreated">if set to <c>true</c> [transaction created].</param>
        /// <param name="StartScope">if set to <c>true</c> [start scope].</param>
        /// <param name="credential">The credentials.</param>
        /// <param name="idCase">The identifier case.</param>
        void CommitTransaction(bool transactionCreated, bool StartScope, ICredential credential, int idCase);

        /// <summary>
        /// Commits a full session transaction
        /// </summary>
        /// <param name="transactionCreated">if set to <c>true</c> [transaction created].</param>
        /// <param name="StartScope">if set to <c>true</c> [start scope].</param>
        /// <param name="credential">The credentials.</param>
        /// <param name="scope">The scope.</param>
        void CommitTransaction(bool transactionCreated, bool StartScope, ICredential credential, PAL.IScopeable scope);

        /// <summary>
        /// Rollback the pending data operations.
        /// </summary>
        /// <param name="transactionCreated">if set to <c>true</c> [transaction created].</param>
        void RollBackTransaction(bool transactionCreated);

        /// <summary>
        /// Method to create a new scope, take a checkpoint and stops the current scope
        /// </summary>
        void CheckPointScope(PAL.IScopeable caseScope);

        /// <summary>
        /// Commits the current data scope, start a new one and takes the control of it again
        /// </summary>
        void CommitDataScope(PAL.IScopeable caseScope);

        /// <summary>
        /// Commits the current scope, start a new one and takes the control of it again
        /// </summary>
        void CommitScope(PAL.IScopeable caseScope);

        /// <summary>
        /// Gotoes the task.
        /// </summary>
        /// <param name="timerTask">The timer task.</param>
        /// <param name="credential">The credential asociated with the operation.</param>
        /// <param name="caseCreated">The case that is been run.</param>
        void GoToTask(object timerTask, ICredential credential, Case caseCreated);

        /// <returns>get process instance.</returns>
        int GetIdActiveProcess(ICredential credential, int idWfClass);

        /// <summary>
        /// Do the next s consider to VX mechanisms (send cases) and SubProcesses finishing (parents notifications)
        /// </summary>
        /// <param name="credential">The credentials.</param>
        /// <param name="idProcess">The identifier process.</param>
        /// <param name="idWorkitem">The identifier workitem.</param>
        /// <param name="transitionsIds">The ids  of transition.</param>
        void DoNext(ICredential credential, int idProcess, long idWorkitem, List<int> transitionsIds);

        /// <summary>
        /// Execute the solve actions and set the entity values in the context
        /// </summary>
        /// <param name="credential">The credential.</param>
        /// <param name="idProcess">The identifier process.</param>
        /// <param name="taskId">The task Identifier.</param>
        /// <param name="entitiesXml">The entitties Xml.</param>
        /// <returns>The processState with the new DataXml</returns>
        CProcessStateVO DoNext(ICredential credential, int idProcess, int taskId, XmlNode entitiesXml);
        
        /// <summary>
        /// Method to initialize a plan
        /// </summary>
        /// <param name="idPlan">The id plan.</param>
        /// <param name="credential">the user credentials.</param>
        /// <param name="idParentWorkFlow">The id parent work flow.</param>
        /// <param name="parentWorkItem">The parent work item.</param>
        /// <returns>inicialize case.</returns>
        Case CreatePlanCase(Guid idPlan, ICredential credential, int idParentWorkFlow, Guid parentWorkItem);

        /// <summary>
        /// Method to initialize an adhoc process
        /// </summary>
        /// <param name="idAdhocProcess">The adhoc process unique identifier.</param>
        /// <param name="credential">the credentials.</param>
        /// <returns>inicialize case.</returns>
        Case CreateAdhocProcessCase(Guid idAdhocProcess, ICredential credential);

        /// <summary>
        /// Sets a plan case in close mode
        /// </summary>
        /// <param name="credential">The credentials.</param>
        /// <param name="idCase">The id case.</param>
        void ClosePlanCase(ICredential credential, int idCase);

        /// <summary>
        /// Sets a plan case in abort mode
        /// </summary>
        /// <param name="credential">The credentials.</param>
        /// <param name="idCase">The id case.</param>
        void AbortPlanCase(ICredential credential, int idCase);

        /// <summary>
        /// Updates the conditional task.
        /// </summary>
        /// <param name="credential">The credentials.</param>
        /// <param name="idCase">The id case.</param>
        /// <param name="idTask">The id task.</param>
        /// <param name="state">The state.</param>
        void UpdateConditionalTask(ICredential credential, int idCase, int idTask, EWorkItemState state);

        /// <summary>
        /// Gets workitems for the plan and case
        /// </summary>
        /// <param name="idPlan">Guid of the idPlan</param>
        /// <returns>List of <see cref="WorkItemPlanInfo"/> associated with the plan and idCase</returns>
        List<WorkItemPlanInfo>GetPlanWorkItems(Guid idPlan);

        /// <summary>
        /// Updates the work item activity.
        /// </summary>
        /// <param name="activity">The activity.</param>
        void UpdateWorkItemActivity(Activity activity);

        /// <summary>
        /// Updates the adhoc task workItem.
        /// </summary>
        /// <param name="credential">The credentials.</param>
        /// <param name="activity">The adhoc task.</param>
        void UpdateAdhocTaskWorkItem(ICredential credential, Prirenor.Metadata.Process.AdHoc.AdhocTask activity);

        /// <summary>
        /// Creates an additional workitem for plan.
        /// </summary>
        /// <param name="credential">The credentials.</param>
        /// <param name="idCase">The id case.</param>
        /// <param name="newActivity">The new activity.</param>
        void CreateAdditionalWorkitemForPlan(ICredential credential, int idCase, Guid newActivity);

        /// <summary>
        /// Saves the activity optimistic locking.
        /// </summary>
        ///<param name="credential">ICredential</param>
        /// <param name="idProcess">The identifier process.</param>
        /// <param name="workItemId">The work item identifier.</param>
        /// <param name="entitiesXml">The entities xml.</param>
        /// <returns><see cref="CProcessStateVO"/>.</returns>
        CProcessStateVO SaveActivity(ICredential credential, int idProcess, long workItemId, XmlNode entitiesXml);
    }
    
    /// <summary>
    /// Contract for the per-case work item cache. Entries are held as DataRow objects rather than
    /// CWorkItem instances, so a caller reads columns from the row and never gets a typed object
    /// back. Each AddOrGet method takes a getter delegate, which is the data source the cache falls
    /// back on; the caller supplies the query, and the cache itself holds no data access.
    /// </summary>
    internal interface IWorkItemCacheService
    {
        /// <summary>
        /// The row is looked up by work item id. When it is not held, getterFunc receives that same
        /// id and must return a DataTable containing the row. addToCache decides whether the
        /// fetched row is kept for later calls or only returned. An implementation may therefore
        /// call getterFunc again on every request when addToCache is false.
        /// </summary>
        DataRow AddOrGetWorkItemById(long idWorkitem, bool addToCache, Func<long, DataTable> getterFunc);

        /// <summary>
        /// Loads every work item of a case, keyed by idCase. forceUpdate asks for a fresh read
        /// through getterFunc even when rows are already cached. The AddOrGetReturn wrapper carries
        /// the rows together with the outcome of the add-or-get, so callers can tell a fresh load
        /// from a cached one.
        /// </summary>
        AddOrGetReturn<IEnumerable<DataRow>> AddOrGetWorkItemList(int idCase, bool forceUpdate, Func<int, DataTable> getterFunc);

        /// <summary>
        /// Narrows the case list to one task. getterFunc receives (idCase, idTask) in that order,
        /// and swapping them still compiles because both are int. This overload returns the rows
        /// bare, without the AddOrGetReturn wrapper used by the case-only overload.
        /// </summary>
        IEnumerable<DataRow> AddOrGetWorkItemList(int idCase, int idTask, bool forceUpdate, Func<int, int, DataTable> getterFunc);

        /// <summary>
        /// Same keying and forceUpdate rule as AddOrGetWorkItemList(int, bool, ...), but hands back
        /// the whole DataTable, so the caller also gets the schema and can run DataTable operations
        /// on it.
        /// </summary>
        AddOrGetReturn<DataTable> AddOrGetWorkItemTable(int idCase, bool forceUpdate, Func<int, DataTable> getterFunc);

        /// <summary>
        /// Inserts the work item when it is absent and replaces it when present. Contrast
        /// UpdateWorkItem, which only updates.
        /// </summary>
        void AddOrUpdateWorkItem(CWorkItem workItem);


        /// <summary>
        /// The filter is a string expression applied to the cached rows. What syntax it accepts
        /// depends on the implementation.
        /// </summary>
        IEnumerable<DataRow> FilterWorkItems(string filter);

        /// <summary>
        /// Returns null when no work item is known for the pair (idCase, idTask), which is why the
        /// result is long? rather than long.
        /// </summary>
        long? GetWorkItemId(int idCase, int idTask);

        /// <summary>
        /// Drops every cached row of one case. It is keyed by idCase, whereas RemoveWorkItem is
        /// keyed by work item id.
        /// </summary>
        void RemoveAllWorkItemsForProcess(int idCase);

        /// <summary>
        /// Drops a single cached row by its work item id.
        /// </summary>
        void RemoveWorkItem(long iWorkItemId);

        /// <summary>
        /// The bool in the tuple reports whether a row was found, and the DataRow is only
        /// meaningful when it is true. This lets a caller tell "not cached" apart without a null
        /// check or an exception.
        /// </summary>
        Tuple<bool, DataRow> TryGetWorkItem(int idCase, int idTask);

        /// <summary>
        /// Moves a cached work item to a new scope id. Both ids are long, so passing them in the
        /// wrong order still compiles.
        /// </summary>
        void UpdateScope(long idWorkitem, long idNewScope);

        /// <summary>
        /// Only updates the cached row. Use AddOrUpdateWorkItem when the item may not be cached
        /// yet.
        /// </summary>
        void UpdateWorkItem(CWorkItem workItem);
    }
}

namespace PrireNor.WFES.Connectors
{
    /// <summary>
    /// Trace sink for the SAP connector, with one method per severity.
    /// </summary>
    public interface ISapConnectorLogger
    {
        void TraceInfo(string message);
        void TraceWarning(string message);
        void TraceError(string message);
    }
}

namespace PrireNor.WFES.Connectors.DataServices
{
    using System;
    using System.Collections.Generic;
    using PrireNor.Defs;
    using PrireNor.WFES.Connectors.Model;

    /// <summary>
    /// Exposes the environment the connector is currently running in.
    /// </summary>
    public interface IDAFacade
    {
        EnvironmentType GetCurrentEnvironment();
    }

    /// <summary>
    /// Converts between extracted json and SAP parameter data, in both directions.
    /// </summary>
    public interface IDataHandler
    {
        /// <summary>
        /// Gets the data for SAP facade.
        /// </summary>
        /// <param name="extractedJsonData">The extracted json data.</param>
        /// <returns>As a dictionary[string, object]</returns>
        Dictionary<string, object> GetDataForSapFacade(string extractedJsonData);

        /// <summary>
        /// Builds the json for mapping control.
        /// </summary>
        /// <param name="parameterValues">The parameter values.</param>
        string BuildJsonForMappingControl(List<SAPParameterValue> parameterValues);
    }

    /// <summary>
    /// Loads connector instances and maps entity ids to their Guids.
    /// </summary>
    public interface ISapConnectorDataLoader
    {
        /// <summary>
        /// Gets the connector instance.
        /// </summary>
        /// <param name="guid">The unique identifier.</param>
        /// <returns>As <see cref="ConnectorInstance"/>.</returns>
        ConnectorInstance GetConnectorInstance(Guid guid);

        /// <summary>
        /// Maps an integer entity id to its Guid.
        /// </summary>
        Guid GetEntityGuidById(int id);
    }

    /// <summary>
    /// Runs SAP connectors. Execute and ExecuteAndCommitFunction are separate entry points; Commit
    /// and EndSAPSessionsIfExist finish the SAP work.
    /// </summary>
    public interface ISapConnectorManager
    {
        /// <summary>
        /// Executes the specified model.
        /// </summary>
        /// <param name="model">The model.</param>
        void Execute(ConnectorDataModel model);

        /// <summary>
        /// Executes the function.
        /// </summary>
        /// <param name="model">The model.</param>
        void ExecuteAndCommitFunction(ConnectorDataModel model);

        /// <summary>
        /// Resolves a connector instance from the Guid of its parent.
        /// </summary>
        Guid GetConnectorInstanceByParentGuid(Guid idParent);

        void Commit();

        /// <summary>
        /// Ends any SAP sessions that are still open. The name implies it is meant to cope with
        /// there being none.
        /// </summary>
        void EndSAPSessionsIfExist();
    }

    /// <summary>
    /// executeInTransaction decides whether the call goes through a transaction manager.
    /// </summary>
    public interface ISapFunctionExecutor
    {
        /// <summary>
        /// Executes the function.
        /// </summary>
        /// <param name="connectorInstance">The connector instance.</param>
        /// <param name="dictionary">The settings.</param>
        /// <param name="executeInTransaction">If a transaction manager should be used</param>
        /// <returns>As <see cref="List{SAPParameterValue}"/>.</returns>
        List<SAPParameterValue> ExecuteFunction(ConnectorInstance connectorInstance, Dictionary<string, object> dictionary, bool executeInTransaction);
    }

    /// <summary>
    /// The paired methods differ in whether the SAP call is committed as part of the call. With
    /// ExecuteFunction, the caller has to call Commit afterwards.
    /// </summary>
    public interface ISapTransactionManager
    {
        /// <summary>
        /// Executes the function.
        /// </summary>
        /// <param name="configurationConnector">The connector.</param>
        /// <param name="functionName">Name of the function.</param>
        /// <param name="dictionary">The dictionary.</param>
        /// <returns>The function response as a list of SAP parameters.</returns>
        List<SAPParameterValue> ExecuteAndCommitFunction(ConfigurationConector configurationConnector, string functionName, Dictionary<string, object> dictionary);

        /// <summary>
        /// Executes the function.
        /// </summary>
        /// <param name="configurationConnector">The connector.</param>
        /// <param name="functionName">Name of the function.</param>
        /// <param name="dictionary">The dictionary.</param>
        /// <returns>The function response as a list of SAP parameters.</returns>
        List<SAPParameterValue> ExecuteFunction(ConfigurationConector configurationConnector, string functionName, Dictionary<string, object> dictionary);

        void Commit();

        void EndSAPSessionsIfExist();
    }

    /// <summary>
    /// Resolves a transition Guid to its integer id.
    /// </summary>
    public interface ITransitionProvider
    {
        int GetTransition(Guid guid);
    }

    /// <summary>
    /// For SAPPhase table.
    /// </summary>
    public enum SapPhase
    {
        Import,
        Export
    }
}

namespace PrireNor.WFES.Connectors.Model
{
    /// <summary>
    /// Connector instance format version.
    /// </summary>
    public enum ConnectorInstanceVersion
    {
        Version01
    }
    /// <summary>
    /// Where a connector's implementation comes from.
    /// </summary>
    public enum ConnectorType
    {
        InternalEmbeded,
        ExternalCompiled,
        ExternalScript,
    }
    public enum ConnectorVersion
    {
        Version01
    }

    /// <summary>
    /// Whether a connector instance is set up from scratch or loaded from an existing definition.
    /// </summary>
    public enum LoadMode
    {
        /// <summary>
        /// The new one - Configure and prepare a new instance
        /// </summary>
        NewOne,
        /// <summary>
        /// The loaded - Just load an instance from en existing definition
        /// </summary>
        Loaded
    }
}

namespace PrireNor.WFES.DA
{
    using System;
    using System.Collections.Generic;
    using System.Data;

    /// <summary>
    /// Data access for case permissions. Permissions are granted to an idCaseAccess, which
    /// GetIdCaseAccess resolves from a case and which may be null. The interface re-declares
    /// Dispose although it already inherits IDisposable, so instances should be used in a using
    /// block.
    /// </summary>
    public interface ICaseAccessDA : IDisposable
    {
        /// <summary>
        /// Grants the case access.
        /// </summary>
        void GrantCaseAccess(int idCaseAccess, int idUser);

        /// <summary>
        /// Grants the case access.
        /// </summary>
        void GrantCaseAccess(int idCaseAccess, List<int> users);

        /// <summary>
        /// Revokes the case access.
        /// </summary>
        void RevokeCaseAccess(int idCaseAccess, int idUser);

        /// <summary>
        /// Revokes the case access.
        /// </summary>
        /// <param name="idCase">The identifier case.</param>
        /// <param name="usersList">The users.</param>
        void RevokeCaseAccess(int idCase, List<int> usersList);

        /// <summary>
        /// Validate users 
        /// </summary>
        /// <param name="usersToValidate">Users to validate.</param>
        /// <returns>As <see cref="DataTable"/>.</returns>
        DataTable ValidateUsers(List<int> usersToValidate);
        
        /// <summary>
        /// Clears the case permissions.
        /// </summary>
        /// <param name="idCaseAccess">The identifier case access.</param>
        void ClearCasePermissions(int idCaseAccess);

        /// <summary>
        /// Gets the identifier case access.
        /// </summary>
        /// <param name="idCase">The identifier case.</param>
        /// <returns>
        /// Id case access.
        /// </returns>
        int? GetIdCaseAccess(int idCase);

        /// <summary>
        /// Determines whether [is access granted] [the specified id case access].
        /// </summary>
        /// <param name="idCaseAccess">The identifier case access.</param>
        /// <param name="idUser">The identifier user.</param>
        bool IsAccessGranted(int? idCaseAccess, int idUser);

        /// <summary>
        /// Guid overload of the access check. Unlike the int? overload, it takes no nullable id, so
        /// no null case has to be handled here.
        /// </summary>
        bool IsAccessGranted(Guid guid, int idUser);

        /// <summary>
        /// Lists the users that hold access, keyed by the case id.
        /// </summary>
        DataTable GetCaseAccessUsers(int idCase);

        /// <summary>
        /// Same list as GetCaseAccessUsers, but keyed by the access id directly and so skipping the
        /// case lookup.
        /// </summary>
        DataTable GetCaseAccessUsersByidCaseAccess(int idCaseAccess);

        /// <summary>
        /// Checks that the user exists, independent of any case access.
        /// </summary>
        bool UserExists(int idUser);

        /// <summary>
        /// Reads the case context by radication number, the textual case key.
        /// GetCaseContextByIdCase is the integer-id counterpart.
        /// </summary>
        DataTable GetCaseContextByRadNumber(string radNumber);

		/// <summary>
		/// Gets the case context by identifier case.
		/// </summary>
		/// <param name="idCase">The identifier case.</param>
		DataTable GetCaseContextByIdCase(int idCase);

        /// <summary>
        /// Explicit re-declaration of IDisposable.Dispose. An implementation that provides one
        /// public Dispose satisfies both members.
        /// </summary>
        void Dispose();
    }
    /// <summary>
    /// Low-level query helper. Statements are passed as SQL text. The configurator overloads let
    /// the caller adjust the IDataProvider before execution, and parameters can be bound through
    /// the optional IParameter list instead of being built into the SQL text.
    /// </summary>
    internal interface IDataAccess
    {
        /// <summary>
        /// Execute a query that returns a single scalar value
        /// </summary>
        /// <param name="sql">The SQL.</param>
        /// <returns>As <see cref="object"/>.</returns>
        object getFromDbAsScalar(string sql);

        /// <summary>
        /// Execute a query that returns a single scalar value
        /// </summary>
        /// <param name="sql">The SQL.</param>
        /// <param name="configurator">The data provider configurator.</param>
        /// <returns>As <see cref="object"/>.</returns>
        object getFromDbAsScalar(string sql, Action<Prirenor.DA.IDataProvider> configurator);
        /// <summary>
        /// Execute and return a single DataTable
        /// </summary>
        /// <param name="sql">The SQL.</param>
        /// <param name="tableName">Name of the table.</param>
        /// <returns>As <see cref="DataTable"/>.</returns>
        DataTable getFromDBAsDataTable(string sql, string tableName, List<Prirenor.DA.IParameter> parameters = null);

        /// <summary>
        /// Execute and return a single DataTable
        /// </summary>
        /// <param name="sql">The SQL.</param>
        /// <param name="tableName">Name of the table.</param>
        /// <param name="configurator">The data provider configurator.</param>
        /// <returns>As <see cref="DataTable"/>.</returns>
        DataTable getFromDBAsDataTable(string sql, string tableName, Action<Prirenor.DA.IDataProvider> configurator, List<Prirenor.DA.IParameter> parameters = null);

        /// <summary>
        /// Execute a non query statement
        /// </summary>
        /// <param name="sql">The SQL.</param>
        /// <param name="configurator">The data provider configurator.</param>
        void executeStatement(string sql, Action<Prirenor.DA.IDataProvider> configurator);

        /// <summary>
        /// Method to execute custom ADO queries.
        /// </summary>
        /// <typeparam name="T">Generic type to be returned.</typeparam>
        /// <param name="custom">Target func with the logic.</param>
        /// <returns>The result of the custom method.</returns>
        T RunCustomQuery<T>(Func<Prirenor.DA.IDataProvider, T> custom);
    }
}

namespace PrireNor.WFES.Interfaces
{
    using System;

    /// <summary>
    /// Comparison used when matching an error value found by an XPath. The explicit values start at
    /// 1, so a default(EErrorXPathOperator) of 0 matches neither member.
    /// </summary>
    public enum EErrorXPathOperator
    {
        /// <summary>
        /// Error when the value at the XPath equals the expected value.
        /// </summary>
        Equals = 1,

        /// <summary>
        /// Error when the value at the XPath differs from the expected value.
        /// </summary>
        NotEquals = 2
    }


    /// <summary>
    /// Turns interface metadata plus its environment into the CInterfaceInstance that callers work
    /// with.
    /// </summary>
    public interface IInterfaceInstanceMetadataConverter
    {
        /// <summary>
        /// Converts to m c rule service.
        /// </summary>
        /// <param name="interfaceInstance">The interface instance.</param>
        /// <param name="interfaceEnvironment">The interface environment.</param>
        /// <returns>As <see cref="CInterfaceInstance"/>.</returns>
        CInterfaceInstance ConvertToCInterfaceInstance(Model.InterfaceInstance interfaceInstance, Model.InternalInterfaceEnviroment interfaceEnvironment);
    }
    /// <summary>
    /// Resolves a transition Guid to its integer id through the data context service.
    /// </summary>
    public interface IUtils
    {
        /// <summary>
        /// Gets the transitionId from a transition GUID
        /// </summary>
        /// <param name="transitionGuid">The transition GUID.</param>
        /// <returns>As integer.</returns>
        int GetTransitionIdFromDataContextService(Guid transitionGuid);
    }
}

namespace PrireNor.WFES.Interfaces.DataServices
{
    using System;
    using System.Collections.Generic;
    using System.Xml;
    using PrireNor.WFES.Interfaces.Model;

    /// <summary>
    /// Loads an interface instance definition by its Guid.
    /// </summary>
    public interface IInterfaceDataLoader
    {
        /// <summary>
        /// Loads the interface instance data.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns>The loaded interface.</returns>
        InterfaceInstance LoadInterfaceInstanceData(Guid id);
    }
    /// <summary>
    /// Writes trace text. The timestamp, the file prefix and the extension are passed separately,
    /// so the caller controls the name each trace is written under.
    /// </summary>
    public interface IInterfaceDataLogger
    {
        /// <summary>
        /// dtNow is supplied by the caller rather than read inside, so related traces can share a
        /// single timestamp.
        /// </summary>
        void Trace(DateTime dtNow, string sFilePrefix, string sText, string extension);
    }

    /// <summary>
    /// Inspects a service response for configured error conditions. It receives the request json,
    /// the raw response and the json that describes the error checks, so implementations can
    /// compare request and response together.
    /// </summary>
    public interface IInterfaceErrorsChecker
    {
        /// <summary>
        /// Check for interface errors.
        /// </summary>
        /// <param name="interfaceInstance">The interface instance</param>
        /// <param name="json">The json form request from rule service.</param>
        /// <param name="resourceResponseFromService">The resource response from rule service.</param>
        /// <param name="jsonForErrors">The json for errors to check (UUX).</param>
        void CheckForErrors(InterfaceInstance interfaceInstance, string json, string resourceResponseFromService, string jsonForErrors);
    }
    /// <summary>
    /// Entry point for running integration interfaces. Invoke is kept for older callers, while the
    /// Guid methods map a parent node or an interface instance to the IntegrationInterface id that
    /// gets executed.
    /// </summary>
    public interface IInterfaceManager
    {
        /// <summary>
        /// old method for backwards compatibility. This method was ported to a new project named PrireNor.UI.Interfaces.WFES,
        /// project that contains certain code that depends on WFE, some of it legacy code and some is new code to be able to decouple 
        /// process engine and WF services.
        /// </summary>
        /// <param name="dataModel"></param>
        void Invoke(InterfaceManagerDataModel dataModel);

        /// <summary>
        /// Retrieves the IntegrationInterface Id associated with the restNode that references the Id.
        /// </summary>
        /// <returns> The IntegrationInterface Identifier.</returns>
        Guid GetIntegrationInterfaceIdByParent(Guid idParent);

        /// <summary>
        /// Executes the specified interface instance id to determine the transition.
        /// </summary>
        /// <param name="id">The Identifier.</param>
        /// <returns>As the id of the IntegrationInterface used for execution.</returns>
        Guid GetIntegrationInterfaceId(Guid id);
    }

    /// <summary>
    /// Interface to Interface Manager legacy.
    /// </summary>
    public interface IInterfaceManagerLegacy
    {
        /// <summary>
        /// Method to invoke a rule service.
        /// </summary>
        /// <param name="dataModel">The data model.</param>
        void Invoke(InterfaceManagerDataModel dataModel);
    }

    /// <summary>
    /// Interface for JSON conversion service.
    /// </summary>
    public interface IJSONConvertService
    {
        /// <summary>
        /// Converts the json to xml.
        /// </summary>
        /// <param name="json">The input json.</param>
        /// <param name="xmlNamespace">The xml namespace.</param>
        /// <returns>As <see cref="XmlDocument"/>.</returns>
        XmlDocument JSONtoXML(string json, string xmlNamespace);

        /// <summary>
        /// Converts the xml to json.
        /// </summary>
        /// <param name="xml">The input xml.</param>
        /// <returns>As a string .</returns>
        string XMLtoJSON(string xml);
    }

    /// <summary>
    /// Resolves dotted paths of member names against an object graph. Each dot steps one level
    /// down, so "idoidoid.dodoid" reads dodoid from the object held in idoidoid. The result is
    /// always returned as a string.
    /// </summary>
    internal interface IObjectBrowser
    {
        /// <summary>
        /// Seek a value into any object, giving a valuePath navigator.
        /// I.e given that you have a process object with: 
        /// zzztt (string)
        /// rrrer (string)
        /// idoidoid (CEntity)
        ///		dodoid (string) = 111
        ///		eeeetert (string)
        ///		
        ///	Find should work on valuePath like these:
        ///	
        ///	zzztt
        ///	rrrer
        ///	idoidoid.dodoid
        ///	idoidoid.eeeetert
        /// </summary>
        /// <param name="targetObject">Object to seek</param>
        /// <param name="path">Path to search</param>
        /// <returns>value</returns>
        string FindValueInPath(object targetObject, string path);
    }

    /// <summary>
    /// Convert any object to JSON format.
    /// </summary>
    public interface IObjectsToJSON
    {
        /// <summary>
        /// Invokes the specified objects.
        /// </summary>
        /// <param name="objects">The objects.</param>
        /// <param name="serviceParams">The service parameters.</param>
        /// <param name="mappingVersion">The mapping version.</param>
        /// <returns>As <see cref="string"/>.</returns>
        string Invoke(Dictionary<string, object> objects, List<InterfaceParam> serviceParams, Web.Interfaces.MappingComponent.Model.MappingVersion mappingVersion);
    }

    /// <summary>
    /// Interface for Rest Invokator Manager.
    /// </summary>
    public interface IRestInvokatorManager
    {
        /// <summary>
        /// Invokes the specified interface instance.
        /// </summary>
        /// <param name="dataContext">The service invokator context.</param>
        /// <param name="interfaceInstance">The interface instance.</param>
        /// <param name="scope">The scope.</param>
        /// <param name="contextXpath">The context xpath.</param>
        /// <returns>As <see cref="string"/>.</returns>
        string Invoke(PrireNor.Interop.ServiceInvokator.ServiceInvokatorContext dataContext, Model.InterfaceInstance interfaceInstance, PAL.IScopeable scope, string contextXpath);

        /// <summary>
        /// Gets the content.
        /// </summary>
        /// <param name="context">The service invokator context.</param>
        /// <returns>As <see cref="string"/>.</returns>
        string GetContent(PrireNor.Interop.ServiceInvokator.ServiceInvokatorContext context);
    }
}

namespace PrireNor.WFES.Interfaces.Model
{
    /// <summary>
    /// Security applied to interface resources. None is the first member, so an unset value means
    /// no security.
    /// </summary>
    public enum InterfaceResourcesSecurityType
    {
        None,

        BasicHttpAuthentication
    }

    /// <summary>
    /// The numeric values are explicit because they may be persisted; renumbering them would change
    /// the meaning of stored definitions.
    /// </summary>
    public enum InterfaceType : int
    {
        /// <summary>
        /// SOAP interface, stored as 0.
        /// </summary>
        Soap = 0,
        /// <summary>
        /// REST interface, stored as 1.
        /// </summary>
        Rest = 1

    }

    /// <summary>
    /// Where a parameter is placed in the request. None (0) is also the default value of the enum.
    /// </summary>
    public enum ParamDefinitionType : int
    {
        /// <summary>
        /// Parameter sent as a request header.
        /// </summary>
        None = 0,
        /// <summary>
        /// Parameter sent in the request body.
        /// </summary>
        Header = 1,
        /// <summary>
        /// Parameter sent as an attribute.
        /// </summary>
        Body = 2,
        Attribute = 3
    }

    /// <summary>
    /// Content format of a REST request body.
    /// </summary>
    public enum RestRequestContent
    {
        Xml,

        Json
    }

    /// <summary>
    /// SOAP message security options, with explicit values so that stored settings keep their
    /// meaning. None is 0 and therefore the default.
    /// </summary>
    public enum SOAPMessageSecurityType : int
    {
        None = 0,
        PlainHeaderToken = 1,
        SecureConversationHeaderToken = 2,
        BasicHttpAuthentication = 3,
        X509CertificateUsernameToken = 4
    }

    /// <summary>
    /// NotSpecified is 0, so an unset value is distinguishable from an explicit SOAP 1.1 or 1.2
    /// choice.
    /// </summary>
    public enum SoapVersion : int
    {
        NotSpecified = 0,
        Soap11 = 1,
        Soap12 = 2
    }
}
/// <summary>
/// Interface for commands.
/// </summary>
namespace PrireNor.WFES.Interfaces.ServiceCommands
{
	/// <summary>
	/// Command pattern: a command carries all its inputs itself, so Execute takes no arguments and
	/// returns nothing.
	/// </summary>
	internal interface ICommand
    {
        /// <summary>
        /// Executes this instance.
        /// </summary>
        void Execute();
    }
}
namespace PrireNor.WFES.Messaging
{
	using System;

	/// <summary>
	/// Display formats for values rendered into messages. Numbering starts at 1, so 0 is not a
	/// valid format.
	/// </summary>
	public enum EFormatType : int
	{
		LongDate = 1,
		ShortDate = 2,
		LongDateShortTime = 3,
		LongDateLongTime = 4,
		ShortDateShortTime = 5,
		ShortDateLongTime = 6,
		Money = 7,
		Percent = 8 ,
		YesNo = 9
	}
	/// <summary>
	/// Template kind, numbered from 1. A default(ETemplateType) of 0 is not a defined member.
	/// </summary>
	public enum ETemplateType : int
	{
		DefaultType = 1,
		OtherType = 2
	}

    /// <summary>
    /// Interface to define message templates.
    /// </summary>
    public interface IMessageTemplate
    {
        string getMessageSubject();
        void setMessageSubject(string subject);

        string getMessageBody();
        void setMessageBody(string body);

        /// <summary>
        /// Resolve the message template using the messageResolver
        /// The parameter sEntityContext determines the xml context from where
        /// the search is going to be performed.
        /// </summary>
        /// <param name="sEntityContext">The s entity context.</param>
        /// <param name="message">The message.</param>
        /// <param name="workitem">The workitem.</param>
        void resolveTemplate(string sEntityContext, CMessage message, CWorkItem workitem);
    }
    /// <summary>
    /// Provides the subject and body texts used for notifications, alarms and case links. Most
    /// methods return the text pair through out parameters instead of a return value.
    /// </summary>
    public interface ISystemMessagesService
	{

		/// <summary>
		/// Non-localized default subject and body used for task notifications.
		/// </summary>
		void GetDefaultTaskNotificationText(out string sSubject, out string sBody);
		/// <summary>
		/// Non-localized default subject and body used when a case is aborted.
		/// </summary>
		void GetDefaultAbortNotificationText(out string sSubject, out string sBody);
		void GetAbortNotificationTemplates(CWorkItem workitem, out string subject, out string body);
		/// <summary>
		/// Returns a notificationText in an default non localized way
		/// </summary>
        Prirenor.Interfaces.Jobs.NotificationMessage GetDefaultTaskAlarmText();
        /// <summary>
        /// Adhoc-task counterpart of GetDefaultTaskAlarmText, likewise returned as a
        /// NotificationMessage rather than through out parameters.
        /// </summary>
        Prirenor.Interfaces.Jobs.NotificationMessage GetDefaultAdhocTaskAlarmText();
        void GetDefaultProcessAlarmText(out string sSubject, out string sBody);
        void GetDefaultActivityPlanText(out string sSubject, out string sBody);
        /// <summary>
        /// Default texts selected by optionName.
        /// </summary>
        void GetDefaultAutomaticNotificationText(string optionName, out string subject, out string body);

        /// <summary>
        /// Subject and body for one work item, as opposed to the default texts above.
        /// </summary>
        void GetTaskNotificationText(CWorkItem oWorkItem, out string subject, out string body);

        void GetAbortNotificationText(CWorkItem oWorkItem, out string subject, out string body);

        /// <summary>
        /// Alarm for one work item, returned as a NotificationMessage.
        /// </summary>
        Prirenor.Interfaces.Jobs.NotificationMessage GetTaskAlarmText(CWorkItem workitem);

        void GetProcessAlarmText(CProcess oProcess, out string subject, out string body);

        /// <summary>
        /// Builds the case link from the case id alone. The overloads below take the full CProcess.
        /// </summary>
        string GetCaseLink(long idCase);

        string GetCaseLink(CProcess oProcess);

        /// <summary>
        /// Same link as GetCaseLink(CProcess), produced for RTF output.
        /// </summary>
        string GetCaseLinkRTF(CProcess oProcess);

        string LocalizedPhase(CWorkItem oWorkItem);

        string LocalizedProcess(CProcess oProcess);

        string LocalizedTask(CWorkItem oWorkItem);

        /// <summary>
        /// isPlan defaults to false, so plan cases must pass true explicitly.
        /// </summary>
        string ReplaceProcessTags(CProcess oProcess, string sText, bool isPlan = false);

		/// <summary>
		/// Gets the share smart inbox text.
		/// </summary>
		void GetShareSmartInboxText(Guid smartInboxId, Guid ownerId, string smartInboxName, string owner, string ownerEmail, out string subject, out string body);
	}
	// parseTemplate is declared in Messaging/CMessageTemplate.cs, with the CMessageTemplateEventArgs its event passes; this copy repeated it.
}

namespace PrireNor.WFES.Messaging.Util
{
	/// <summary>
	/// Renders a named rule in the context of a work item.
	/// </summary>
	public interface IRuleMessageResolve
	{
		string RenderRule(string ruleName, CWorkItem workItem);
	}
	/// <summary>
	/// Replaces the rule tags found in text using values from the work item.
	/// </summary>
	public interface ITagSolverService
	{
		string SolveRule(CWorkItem oWorkItem, string text);
	}

}
namespace PrireNor.WFES.ProcessEngine.ActionEvents
{
    using System;

    /// <summary>
    /// Runs the actions configured on a task, either for one task event type or for a pipeline
    /// identified by Guid.
    /// </summary>
    public interface IActivityActionManager
    {
        /// <summary>
        /// Loads the events behavior.
        /// </summary>
        void ProcessEvents(PrireNor.Defs.ETaskEventType tskEvtType, ICAPIWorkItem apiWorkItem, Guid guidTask);
        void ProcessPipeline(Guid pipeline, ICAPIWorkItem apiWorkItem);
    }
}

namespace PrireNor.WFES.ProcessEngine.ActionEvents.ExecuteActions
{
    /// <summary>
    /// One executable action. It receives the action metadata and the API work item it acts on.
    /// </summary>
    public interface IActionEvent
    {
        void Execute(Prirenor.Metadata.ProcessEngine.ActionEvents.EventAction eventAction, ICAPIWorkItem apiWorkItem);
    }
}

namespace PrireNor.WFES.ProcessEngine.Assignations
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using PrireNor.Defs;
	using PrireNor.Organization;

	/// <summary>
	/// Resolves who a work item is assigned to and records when assignations were skipped for a
	/// case. isBack is passed to every assignee query, so moving back to a task can resolve
	/// assignees differently from moving forward.
	/// </summary>
	public interface IAssignationManager
	{
		/// <summary>
		/// Registers the flag if assignations skipped.
		/// </summary>
		/// <param name="creatorUserId">The creator user identifier.</param>
		/// <param name="processId">The process identifier.</param>
		/// <param name="processDefId">The process definition identifier.</param>
		/// <param name="parentProcessId">The parent process identifier.</param>
		bool RegisterFlagIfAssignationsSkipped(int creatorUserId, int processId, int processDefId, int parentProcessId);

		/// <summary>
		/// Gets the skipped assignations flag.
		/// </summary>
		/// <param name="processId">The process identifier.</param>
		bool GetSkippedAssignationsFlag(int processId);

		/// <summary>
		/// Gets the assignees.
		/// </summary>
		/// <param name="workItem">The work item.</param>
		/// <param name="isBack">if set to <c>true</c> [is back].</param>
		/// <param name="idCurrentUser">The identifier current user.</param>
		/// <returns>As <see cref="ArrayList"/>.</returns>
		ArrayList GetAssignees(CWorkItem workItem, bool isBack, int idCurrentUser);

		/// <summary>
		/// Gets the active assignees.
		/// </summary>
		/// <param name="workItem">The work item.</param>
		/// <param name="isBack">if set to <c>true</c> [is back].</param>
		/// <param name="idCurrentUser">The identifier current user.</param>
		/// <returns>As list of <see cref="CUser">Users</see>.</returns>
		List<CUser> GetActiveAssignees(CWorkItem workItem, bool isBack, int idCurrentUser);

		/// <summary>
		/// Gets the assignees.
		/// </summary>
		/// <param name="idWorkitem">The work item identifier.</param>
		/// <param name="process">The process.</param>
		/// <param name="task">The task.</param>
		/// <param name="apiWorkItem">The API work item.</param>
		/// <param name="idCurrentUser">The identifier current user.</param>
		/// <param name="isBack">if set to <c>true</c> [is back].</param>
		/// <returns>As list of <see cref="CUser">Users</see>.</returns>
		List<CUser> GetAssignees(long idWorkitem, Prirenor.MD.BusinessEntities.ProcessExecution.Process process, Prirenor.MD.BusinessEntities.ProcessExecution.Task task, ICAPIWorkItem apiWorkItem, int idCurrentUser, bool isBack);

		/// <summary>
		/// Gets the assignation rules.
		/// </summary>
		/// <param name="guidTask">The unique identifier task.</param>
		/// <returns>As <see cref="Prirenor.Metadata.ProcessEngine.Assignations.Assignations"/>.</returns>
		Prirenor.Metadata.ProcessEngine.Assignations.Assignations GetAssignationRules(Guid guidTask);

		/// <summary>
		/// Gets the work item all assignees count. The counter is ignoring the CurrentAssignees table 
		/// </summary>
		/// <param name="workItemId">The work item identifier.</param>
		/// <returns>As integer.</returns>
		int GetWorkItemAllAssigneesCount(long workItemId);

		/// <summary>
		/// Gets the user ids by default.
		/// </summary>
		/// <param name="processId">The case identifier.</param>
		/// <param name="organizationId">The organization identifier.</param>
		/// <param name="assignedIds">The assigned ids.</param>
		/// <returns>As <see cref="List{Int32}">list of integer</see>.</returns>
		List<int> GetUserIdsByDefault(int processId, int organizationId, List<int> assignedIds);
    }

	/// <summary>
	/// Evaluates an assignation rule condition into a string-to-string result. The parameters list
	/// can collect IParameter values for the query that is run afterwards.
	/// </summary>
	public interface IAssignationRuleRuleSolver
	{
		/// <summary>
		/// Resolves the rule.
		/// </summary>
		/// <param name="condition">The condition.</param>
		/// <param name="assignationRule">The assignation rule.</param>
		/// <param name="apiWorkItem">The API work item.</param>
		/// <param name="process">The process.</param>
		/// <param name="parametersQuery">The parameters query.</param>
		/// <param name="parameters">The parameters.</param>
		/// <returns>As <see cref="Dictionary{TKey, TValue}"/>.</returns>
        Dictionary<string, string> ResolveRule(Prirenor.Metadata.ProcessEngine.Assignations.Condition condition, Prirenor.Metadata.ProcessEngine.Assignations.AssignationRule assignationRule, ICAPIWorkItem apiWorkItem, Prirenor.MD.BusinessEntities.ProcessExecution.Process process, Dictionary<string, string> parametersQuery, List<Prirenor.DA.IParameter> parameters);
    }
    /// <summary>
    /// Decides take-ownership behaviour for work items. GetUnAssignedConfiguration has overloads
    /// for full and flat work items, so callers holding either form can use it without converting.
    /// </summary>
    public interface ITakeOwnershipManager
    {
        /// <summary>
        /// Gets the un assigned configuration.
        /// </summary>
        /// <param name="fromWorkItemId">From work item identifier.</param>
        /// <param name="process">The process.</param>
        /// <param name="workitems">The workitems.</param>
        /// <returns>As <see cref="PrireNor.Defs.TakeOwnership.UnAssignedVO"/>.</returns>
        PrireNor.Defs.TakeOwnership.UnAssignedVO GetUnAssignedConfiguration(long fromWorkItemId, CProcess process, List<CWorkItem> workitems);

        /// <summary>
        /// Gets the un assigned configuration.
        /// </summary>
        /// <param name="fromWorkItemId">From work item identifier.</param>
        /// <param name="process">The process.</param>
        /// <param name="workitems">The workitems.</param>
        /// <returns>As <see cref="PrireNor.Defs.TakeOwnership.UnAssignedVO"/>.</returns>
        PrireNor.Defs.TakeOwnership.UnAssignedVO GetUnAssignedConfiguration(long fromWorkItemId, CProcess process, List<CWorkItemFlat> workitems);

        /// <summary>
        /// Determines whether [is enabled show buttons read only mode and assignation mode is every one] [the specified workitem].
        /// </summary>
        /// <param name="workitem">The workitem.</param>
        /// <returns>
        ///   <c>true</c> if [is enabled show buttons in read only mode and assignation mode is every one] [the specified workitem]; otherwise, <c>false</c>.
        /// </returns>
        bool IsEnabledShowButtonsReadOnlyModeAndAssignationModeIsEveryOne(CWorkItem workitem);

        /// <summary>
        /// Validates the read only mode and assignation mode is every one.
        /// </summary>
        /// <param name="taskGuid">The task unique identifier.</param>
        /// <returns>
        ///   <c>true</c> if [is read only mode] [the specified task identifier]; otherwise, <c>false</c>.
        /// </returns>
        bool ValidateReadOnlyModeAndAssignationModeIsEveryOne(Guid taskGuid);

        /// <summary>
        /// Gets the take ownership by identifier workitem.
        /// </summary>
        /// <param name="credential">The credential.</param>
        /// <param name="idWorkitem">The identifier workitem.</param>
        PrireNor.Defs.TakeOwnership.UnAssignedVO GetTakeOwnershipByIdWorkitem(ICredential credential, long idWorkitem);

        /// <summary>
        /// Gets the take ownership by identifier case and identifier workitem.
        /// </summary>
        /// <param name="credential">The credential.</param>
        /// <param name="idCase">The identifier case.</param>
        /// <param name="idWorkitem">The identifier workitem.</param>
        PrireNor.Defs.TakeOwnership.UnAssignedVO GetTakeOwnershipByIdCaseAndIdWorkitem(ICredential credential, int idCase, long idWorkitem);

        /// <summary>
        /// Determines whether user can assing which user delegate to workitem.
        /// </summary>
        /// <param name="credential">The credential.</param>
        /// <param name="workitem">The workitem.</param>
        /// <returns>
        ///   <c>true</c> if [can assing user delegate to workitem] [the specified workitem]; otherwise, <c>false</c>.
        /// </returns>
        bool CanAssingUserDelegateToWorkitem(ICredential credential, CWorkItem workitem);

        /// <summary>
        /// Can user possess the workitem?
        /// </summary>
        /// <param name="credential">The credential.</param>
        /// <param name="workItem">The work item.</param>
        bool CanWorkOnThisTask(ICredential credential, CWorkItem workItem);
    }
	/// <summary>
	/// Reads a user property value for an assignation rule. totalParameters is passed in by the
	/// caller.
	/// </summary>
	public interface IUserPropertyRuleSolver
    {
        /// <summary>
        /// Gets its value.
        /// </summary>
        /// <param name="assignationRule">The assignation rule.</param>
        /// <param name="process">The process.</param>
        /// <param name="totalParameters">The total parameters.</param>
        /// <param name="apiWorkItem">The API work item.</param>
        /// <param name="userProperty">The user property.</param>
        /// <returns>As <see cref="string"/>.</returns>
		string GetValue(Prirenor.Metadata.ProcessEngine.Assignations.AssignationRule assignationRule, Prirenor.MD.BusinessEntities.ProcessExecution.Process process, int totalParameters, ICAPIWorkItem apiWorkItem, CUserProperty userProperty);
    }
	/// <summary>
	/// Outcome of releasing an activity. Values are explicit and Success is 0, so a default value
	/// reads as success.
	/// </summary>
	public enum ReleaseActivityResponseType
	{
		/// <summary>
		/// The success.
		/// </summary>
		Success = 0,
	    /// <summary>
	    /// The error
	    /// </summary>
		Error = 1,
        /// <summary>
        /// The configuration error
        /// </summary>
		ConfigurationError = 2,
        /// <summary>
        /// The information.
        /// </summary>
        Information = 3,
        // The task is allocated to another user (072 CaseHandlerFacade.TakeOwnership)
        AnotherAssignee = 4
	}
}
namespace PrireNor.WFES.ProcessEngine.Assignations.EveryOne
{
	using System;

	/// <summary>
	/// Asignation every one validator.
	/// </summary>
	public interface IAssignationEveryOneValidator
	{
		/// <summary>
		/// Determines whether the specified task guid is every one.
		/// </summary>
		/// <param name="taskGuid">The task unique identifier.</param>
		/// <param name="workItem">The work item.</param>
		/// <returns>
		///   <c>true</c> if the specified task unique identifier is every one; otherwise, <c>false</c>.
		/// </returns>
		bool IsEveryOne(Guid taskGuid, CWorkItem workItem);
	}
}
namespace PrireNor.WFES.ProcessEngine.Data
{
	using System.Collections.Generic;

	/// <summary>
	/// Data Facade.
	/// </summary>
	public interface IDataFacade
	{
		/// <summary>
		/// Gets the last assignee from the task .
		/// </summary>
		/// <param name="idTask">The task identifier.</param>
		/// <returns>As integer, identifier user.</returns>
		int GetTaskLastAssignee(int idTask);

		/// <summary>
		/// Updates the last assignee in task.
		/// </summary>
		/// <param name="idTask">The task identifier.</param>
		/// <param name="userId">The user identifier.</param>
		void SetTaskLastAssignee(int idTask, int userId);

		/// <summary>
		/// Gets the user identifier less assigned.
		/// </summary>
		/// <param name="userIds">The user ids.</param>
		/// <returns>As integer.</returns>
		int GetLessAssignedUserId(List<int> userIds);

		/// <summary>
		/// Ids the default assigned to process.
		/// </summary>
		/// <param name="idProcess">The process identifier.</param>
		/// <param name="idOrganization">The organization.</param>
		/// <returns>As integer.</returns>
		int IdDefaultAssignedToProcess(int idProcess, int idOrganization);

		/// <summary>
		/// Clear all Current Assignees 
		/// </summary>
		/// <param name="idWorkitem">The identifier workitem.</param>
		void ClearCurrentAssignees(long idWorkitem);

		/// <summary>
		/// Determines whether [has skipped assignations flag] [the specified identifier process].
		/// </summary>
		/// <param name="processId">The process identifier.</param>
		/// <returns>
		///   <c>true</c> if [has skipped assignations flag] [the specified identifier process]; otherwise, <c>false</c>.
		/// </returns>
		bool HasSkippedAssignationsFlag(int processId);

		/// <summary>
		/// Gets the work item all assignees count. The counter is ignoring the CurrentAssignees table
		/// </summary>
		/// <param name="workItemId">The work item identifier.</param>
		/// <returns>As integer.</returns>
		int GetWorkItemAllAssigneesCount(long workItemId);
	}
}
namespace PrireNor.WFES.ProcessEngine.Entities
{
	/// <summary>
	/// How access to a case is decided. Numbering starts at 1, so 0 is not a defined member.
	/// </summary>
	public enum CaseAccessType
	{
		/// <summary>
		/// Any user may access the case.
		/// </summary>
		Public = 1,
		/// <summary>
		/// Access is governed by the case access list.
		/// </summary>
		CaseAccess = 2,
		/// <summary>
		/// The case uses its parent's access settings.
		/// </summary>
		SharedWithParent = 3
	}
}

namespace PrireNor.WFES.ProcessEngine.Favorite
{
	/// <summary>
	/// Interface for FavoriteManager.
	/// </summary>
	public interface IFavoritesManager
	{
		/// <summary>
		/// Saves the favorite.
		/// </summary>
		/// <param name="idUser">The user identifier.</param>
		/// <param name="idCase">The case identifier.</param>
		void SaveFavorite(int idUser, int idCase);
	}
}
namespace PrireNor.WFES.ProcessEngine.Letters
{
    /// <summary>
    /// Generates a letter for a case. supportScope decides whether the given scope is used.
    /// </summary>
    internal interface ILetterManager
    {
        /// <summary>
        /// Executes the letter.
        /// </summary>
        /// <param name="idLetter">The identifier letter.</param>
        /// <param name="idCase">The identifier case.</param>
        /// <param name="idBaseEntity">The identifier base entity.</param>
        void Execute(int idLetter, int idCase, int idBaseEntity, ICAPIWorkItem apiWorkItem, PAL.IScopeable scope, bool supportScope);
    }
}
namespace PrireNor.WFES.ProcessEngine.MoveToCatalog
{
	using System;

	/// <summary>
	/// Class to call rule MetadataFacade
	/// </summary>
	internal interface IRuleMetadataFacade
	{
		/// <summary>
		/// Get Rule Assignation.
		/// </summary>
		/// <returns>
		/// Rules Assignation
		/// </returns>
		PrireNor.Rules.IRule GetRulesAssignation(Guid guidRule);
	}
}
