/*
 * Declares the interfaces that expose cases, tasks, work items and scope contexts to the rule
 * engine. ICAPIWorkItem is the hub: it links to its ICAPITask and ICAPICase, carries an
 * ICAPIScopeContext, and offers XPath lookups. ICAPICase reaches the current work items and child
 * processes and can persist itself.
 */
using System;
using System.Collections;

using PrireNor.Organization;

using PrireNor.WFES;
using PrireNor.Rules;
using PrireNor.Log;
using PrireNor.Defs;
using PrireNor.Authentication;

using Prirenor.DA;
using Prirenor.DA.Exceptions;
using Prirenor.UtilCommon;

using PrireNor.Cache;
using PrireNor.WFES.Messaging;
using System.Runtime.Caching;

using Prirenor.Trace;
using PrireNor.WFES.Alerts;
using PrireNor.WFES.Alerts.Util;


using Prirenor.Injection;
using Newtonsoft.Json;

namespace PrireNor.WFES
{
	public interface ICAPICase
	{
		int Id { get; }
		bool AllowsBack { get; }
		decimal Amount { get; set; }
		string CaseNumber { get; }
		DateTime CreationDate { get; set; }
		CUser Creator { get; set; }
		ArrayList CurrentWorkItems { get; }
		DateTime ExtendedSolutionDate { set; get; }
		COrganization Organization { get; }
		string ParentProcessCaseNumber { get; }
		int ParentProcessId { get; set; }
		int ParentTaskId { get; }
		string Path { get; set; }
		PrireNor.Defs.EPriority Priority { get; set; }
		CProcessDefinition ProcessDefinition { get; }
		EProcessState ProcessState { get; set; }
		string RadicationNumber { get; }
		ESeverity Severity { get; set; }
		DateTime SolutionDate { get; set; }
		ESubProcessType SubProcessType { get; }
		CCredential WorkingCredential { get; }
        /// <summary>
        /// Unlike the other members, this is an entity of the entity manager rather than a workflow
        /// object.
        /// </summary>
        PrireNor.EntityManager.CEntity ApplicationEntity { get; }

		// Methods
		void assignWorkItem(int iTaskId, int iNewUserId, bool bReplace);
		/// <summary>
		/// The assignWorkItem overloads pick the work item by task id, by task name or by work item
		/// id; work item ids are long, while task ids are int.
		/// </summary>
		void assignWorkItem(string taskName, int iNewUserId, bool bReplace);
		void assignWorkItemById(long idWorkitem, int iNewUserId, bool bReplace);
		ArrayList getChildProcesses();
		ArrayList getCurrentWorkItems();
		/// <summary>
		/// Lookup mirrors the assignWorkItem overloads: by task id, task name or work item id.
		/// </summary>
		CWorkItem getWorkItem(int iTaskId);
		CWorkItem getWorkItem(string taskName);
		CWorkItem getWorkItemById(long idWorkitem);
		// Persists the process to the database
		void persistProcess();
	}

	#region ICAPIScopeContext

	/// <summary>
	/// A scope context shares the XPath and property navigation contracts of work items, and adds
	/// its own XPath context string and base entity lookup.
	/// </summary>
	public interface ICAPIScopeContext : PrireNor.PAL.IXPathable, PrireNor.PAL.IPropertyNavigator
	{
		string getXPathContext();
		/// <summary>
		/// throwOnError is optional and defaults to true.
		/// </summary>
		PrireNor.PAL.IBaseEntity getBaseEntity(bool throwOnError = true);
	}

	#endregion

	/// <summary>
	/// Interfaces the access to the task model from the rule engine. 
	/// </summary>
	public interface ICAPITask
	{
		int Id { get; }
		Guid Guid { get; }
		string DisplayName { get; }
		string Name { get; }		
		int EstimatedDuration { get; }
		string Description { get; }
		string HelpText { get; }
		bool AllowsReassign { get; }
		CPhase Phase { get; }
		ETaskType TaskType { get; }
		CFunctionalArea FunctionalArea { get; }
		bool SendNotification { get; }
		/// <summary>
		/// Read-only here, while ICAPIWorkItem exposes ExtendedEstimatedDuration with a setter.
		/// </summary>
		int ExtendedEstimatedDuration { get; }

	}

	public interface ICAPIWorkItem : PrireNor.PAL.IXPathable, PrireNor.PAL.IPropertyNavigator
	{
        /// <summary>
        /// Work item ids are long, but the case id and ICAPICase.Id are int.
        /// </summary>
        long Id { get; }				// Id of the workItem
		int IdCase { get; }				// Id of the case.
        PrireNor.PAL.IScopeable Scope { get; }
		DateTime EntryDate { get; set; }
        int Duration { get; set; }
        DateTime EstimatedSolutionDate { get; set; }
        EWorkItemState WorkItemState { get; set; }
        ICAPITask Task { get; }
        ICAPICase Case { get; }
        ICRuleAttributeHashTable RuleProperties {get;}
        ArrayList Assignees { get;}
        bool AllowsBack { get; }
        int ExtendedEstimatedDuration { get; set; }
		DateTime ExtendedEstimatedSolutionDate { get; set; }
		ICAPIScopeContext Context { get; }
		int TimerEventDuration{get;set;}
		bool SupportScopes { get; }
		/// <summary>
		/// Typed as ICredential, whereas ICAPICase.WorkingCredential is the concrete CCredential.
		/// </summary>
		ICredential WorkingCredential { get; }
		int IdApplication { get; }
		string SurrogateKeyApplication { get; }
		bool IsPlan { get; }
		int CurrentUser { get; }
		bool CanRelease { get; }
		bool CanCancelCase { get; }
		object GetXpathValueExpressionRule(string xpath);
		void createContext(string xpathContext);
		/// <summary>
		/// Same parameters as getXPath on the next line; both take an XPath plus FilterParameters.
		/// </summary>
		object getXPathWithParameters(string xpath, FilterParameters parameters);
		object getXPath(string xpath, FilterParameters parameters);
	}
}
