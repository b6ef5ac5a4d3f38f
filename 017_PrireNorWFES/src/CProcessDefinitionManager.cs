using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using Prirenor.Diagnostics.Collector;
using PrireNor.Authentication;
using PrireNor.Defs;
using PrireNor.Defs.WFES;

namespace PrireNor.WFES
{
    /// <summary>
    /// Class to manage metadata
    /// </summary>
    public class CProcessDefinitionManager
    {
        /// <summary>
        /// Nullable so that no value and a set value stay distinct; it starts as null.
        /// </summary>
        private static int? _adhocProcessExpirationTime = null;
        /// <summary>
        /// A single shared instance created once when the type initializes, so every static entry
        /// point below forwards to the same object, whatever the caller or thread.
        /// </summary>
        private static ProcessDefinitionServices processDefinitionServices = new ProcessDefinitionServices();

        /// <summary>
        /// Gets all the process definition list
        /// </summary>
        /// <param name="credential">Credentials to use the DB</param>
        /// <param name="status">Status of the definition: Active, Draft or Backup</param>
        /// <returns>The list of process definitions</returns>
        [Obsolete("Use IProcessDefinitionServices istead")]
        public static ArrayList getAllProcessDefinitionList(CCredential credential, EStatus status)
        {
            // The credential is not passed on here, so the result depends only on status; the same
            // holds for every overload that takes a credential but calls the service without it.
            return processDefinitionServices.getAllProcessDefinitionList(status);
        }

        /// <summary>
        /// Gets a Process definition given the class id
        /// </summary>
        /// <param name="credential">Credentials to use the DB</param>
        /// <param name="wfClassGuid">Process definition's GUID</param>
        /// <returns>a process definition</returns>
        [Obsolete("Use IProcessDefinitionServices istead")]
        public static CProcessDefinition getProcessDefinitionByWfClassGuid(CCredential credential, Guid wfClassGuid)
        {
            return processDefinitionServices.getProcessDefinitionByWfClassGuid(wfClassGuid);
        }

        /// <summary>
        /// Gets the process definitions for an application
        /// </summary>
        /// <param name="credential">Credentials to use the DB</param>
        /// <param name="iAppId">Application identifier</param>
        /// <param name="status">Status of the definition: Active, Draft or Backup</param>
        /// <returns></returns>
        [Obsolete("Use IProcessDefinitionServices istead")]
        public static ArrayList getAppProcessDefinitionList(CCredential credential, int iAppId, EStatus status)
        {
            return processDefinitionServices.getAppProcessDefinitionList(iAppId, status);
        }


        /// <summary>
        /// Gets all the process definition list
        /// </summary>
        /// <param name="credential">Credentials to use the DB</param>
        /// <param name="iProcDefClassId">Class identifier</param>
        /// <param name="status">Status of the definition: Active, Draft or Backup</param>
        /// <returns>The list of process definitions</returns>
        [Obsolete("Use IProcessDefinitionServices istead")]
        public static ArrayList getProcessDefinitionList(CCredential credential, int iProcDefClassId, EStatus status)
        {
            return processDefinitionServices.getProcessDefinitionList(iProcDefClassId, status);
        }

        /// <summary>
        /// Gets the Process Definition that has status lastest active version
        /// </summary>
        /// <param name="credential">Credentials to use the DB</param>
        /// <param name="iProcDefClassId">Class identifier</param>
        /// <returns></returns>
        [Obsolete("Use IProcessDefinitionServices istead")]
        public static CProcessDefinition getProcessDefinition(CCredential credential, int iProcDefClassId)
        {
            // Unlike most wrappers, this one forwards the credential, and it fixes the status to
            // Active so callers always get the latest active version.
            return processDefinitionServices.getProcessDefinition(credential, iProcDefClassId, EStatus.Active);
        }

        /// <summary>
        /// Gets the Process Definition that has status lastest active version
        /// </summary>
        /// <param name="iProcDefClassId">Class identifier</param>
        /// <returns></returns>
        public static CProcessDefinition getProcessDefinition(int iProcDefClassId)
        {
            // This overload carries no Obsolete attribute, so it compiles without a warning,
            // unlike its siblings; it also fixes the status to Active.
            return processDefinitionServices.getProcessDefinition(iProcDefClassId, EStatus.Active);
        }

        /// <summary>
        /// Gets the Process Definition that has status passed on the status parameter
        /// </summary>
        /// <param name="credential">Credentials to use the DB</param>
        /// <param name="iProcDefClassId">Class identifier</param>
        /// <param name="status">Status of the definition: Active, Draft or Backup</param>
        /// <returns></returns>
        [Obsolete("Use IProcessDefinitionServices istead")]
        public static CProcessDefinition getProcessDefinition(CCredential credential, int iProcDefClassId, EStatus status)
        {
            // The credential is forwarded along with the caller's status, so Draft or Backup
            // versions can be read as well as Active ones.
            return processDefinitionServices.getProcessDefinition(credential, iProcDefClassId, status);
        }

        /// <summary>
        /// Gets the Process Definition that has status passed on the status parameter
        /// </summary>
        /// <param name="iProcDefClassId">Class identifier</param>
        /// <param name="status">Status of the definition: Active, Draft or Backup</param>
        /// <returns></returns>
        [Obsolete("Use IProcessDefinitionServices istead")]
        public static CProcessDefinition getProcessDefinition(int iProcDefClassId, EStatus status)
        {
            // Same lookup as the overload above but without a credential; the status passes
            // through unchanged.
            return processDefinitionServices.getProcessDefinition(iProcDefClassId, status);
        }

		/// <summary>
		/// Both the plan identifier and the parent workflow identifier are handed to the service,
		/// which chooses the definition from the pair.
		/// </summary>
		[Obsolete("Use IProcessDefinitionServices istead")]
        public static CProcessDefinition GetPlanDefinition(Guid idPlan, int idWorkFlowParentPlan)
        {
            return processDefinitionServices.GetPlanDefinition(idPlan, idWorkFlowParentPlan);
        }

		/// <summary>
		/// Lookup by ad hoc process identifier only; no status or credential is involved.
		/// </summary>
		[Obsolete("Use IProcessDefinitionServices istead")]
        public static CProcessDefinition GetAdhocProcessDefinition(Guid idAdhocProcess)
        {
            return processDefinitionServices.GetAdhocProcessDefinition(idAdhocProcess);
        }

        /// <summary>
        /// Gets a Process definition given the processDefinition identifier
        /// </summary>
        /// <param name="credential">Credentials to use the DB</param>
        /// <param name="iProcDefId">Process Definition Identifier</param>
        /// <returns>a process definition</returns>
        [Obsolete("Use IProcessDefinitionServices istead")]
        public static CProcessDefinition GetExactProcessDefinition(CCredential credential, int iProcDefId)
        {
            // The credential is forwarded; the lookup is by definition identifier rather than
            // class identifier, so a specific version is returned instead of the latest active
            // one.
            return processDefinitionServices.GetExactProcessDefinition(credential, iProcDefId);
        }

        /// <summary>
        /// Gets a Process definition given the processDefinition identifier
        /// </summary>
        /// <param name="iProcDefId">Process Definition Identifier</param>
        /// <returns>a process definition</returns>
        [Obsolete("Use IProcessDefinitionServices istead")]
        public static CProcessDefinition GetExactProcessDefinition(int iProcDefId)
        {
            // Same exact-identifier lookup as above, without a credential.
            return processDefinitionServices.GetExactProcessDefinition(iProcDefId);
        }

        /// <summary>
        /// Gets a Process definition given the process identifier, process definition identifier and workflow class identifier
        /// </summary>
        /// <param name="credential">Credentials to use the DB</param>
        /// <param name="iProcDefId">        Process Definition Identifier</param>
        /// <param name="idWFClass">        Work Flow Class Identifier</param>
        /// <returns>a process definition</returns>
        [Obsolete("Use IProcessDefinitionServices istead")]
        public static CProcessDefinition getExactProcessDefinition(CCredential credential, int iProcDefId, int idWFClass)
        {
            // The lowercase name and the extra workflow class identifier set this apart from
            // GetExactProcessDefinition; C# treats the two names as separate methods because of
            // case.
            return processDefinitionServices.getExactProcessDefinition(credential, iProcDefId, idWFClass);
        }

        /// <summary>
        /// Gets a Process definition given one of it's tasks
        /// </summary>
        /// <param name="iTaskId">Task Id to retrieve the processdefinition</param>
        /// <returns>a process definition</returns>
        [Obsolete("Use IProcessDefinitionServices istead")]
        public static CProcessDefinition getProcessDefinitionFromTask(int iTaskId)
        {
            // Resolves the definition that owns the given task.
            return processDefinitionServices.getProcessDefinitionFromTask(iTaskId);
        }

        /// <summary>
        /// Determines the process definition for a workItem flat object
        /// </summary>
        /// <param name="wiflat"></param>
        /// <returns></returns>
        [Obsolete("Use IProcessDefinitionServices istead")]
        public static CProcessDefinition getProcessDefinitionFromWorkitemFlat(CWorkItemFlat wiflat)
        {
            // The flat work item is passed through as given; this layer checks nothing before
            // forwarding.
            return processDefinitionServices.getProcessDefinitionFromWorkitemFlat(wiflat);
        }

        /// <summary>
        /// Batch form of the single work item lookup; the result is keyed by a long and is
        /// read-only to callers.
        /// </summary>
        [Obsolete("Use IProcessDefinitionServices istead")]
        public static IReadOnlyDictionary<long, CProcessDefinition> GetProcessDefinitionFromWorkitemsFlat(List<CWorkItemFlat> witsFlat)
        {
            return processDefinitionServices.GetProcessDefinitionFromWorkitemsFlat(witsFlat);
        }

        /// <summary>
        /// A general helper kept on this type so existing callers still compile. For example, 5
        /// items with a chunk size of 2 would give chunks of 2, 2 and 1, if the service splits in
        /// the usual way; the result is whatever the service returns.
        /// </summary>
        [Obsolete("Use IProcessDefinitionServices istead")]
        public static List<List<T>> ChunkBy<T>(IEnumerable<T> source, int chunkSize)
        {
            return processDefinitionServices.ChunkBy<T>(source, chunkSize);
        }

        /// <summary>
        /// Gets a Process definition given one of it's transitions
        /// </summary>
        /// <param name="iTransitionId">Transition Id to retrieve the processdefinition</param>
        /// <returns>a process definition</returns>
        [Obsolete("Use IProcessDefinitionServices istead")]
        public static CProcessDefinition getProcessDefinitionFromTransition(int iTransitionId)
        {
            // Resolves the definition that owns the given transition.
            return processDefinitionServices.getProcessDefinitionFromTransition(iTransitionId);
        }

        /// <summary>
        /// Gets the application list
        /// </summary>
        /// <returns>Collection of CApplication</returns>
        [Obsolete("Use IProcessDefinitionServices istead")]
        public static CApplicationCollection getApplications()
        {
            // Overload without arguments; see the overload that takes Localize for the localized
            // variant.
            return processDefinitionServices.getApplications();
        }

        /// <summary>
        /// Get applications passed a process entity id parameter
        /// </summary>
        /// <param name="idEnt">Process Entity Id</param>
        /// <returns>Collection of CApplication</returns>
        [Obsolete("Use IProcessDefinitionServices istead")]
        public static CApplicationCollection GetApplicationByProcessEntity(int idEnt)
        {
            // Returns a collection, not a single application, even though the lookup is by one
            // process entity identifier.
            return processDefinitionServices.GetApplicationByProcessEntity(idEnt);
        }

        /// <summary>
        /// Localize is passed straight through; its effect is decided by the service.
        /// </summary>
        [Obsolete("Use IProcessDefinitionServices istead")]
        public static CApplicationCollection getApplications(bool Localize)
        {
            return processDefinitionServices.getApplications(Localize);
        }

        /// <summary>
        /// Returns a CApplicationVO rather than a collection member type.
        /// </summary>
        [Obsolete("Use IProcessDefinitionServices istead")]
        public static CApplicationVO getApplicationById(int idApplication)
        {
            return processDefinitionServices.getApplicationById(idApplication);
        }

        /// <summary>
        /// Gets the category list for an application
        /// </summary>
        /// <param name="sApplicationName"></param>
        /// <returns>Collection of CCategory</returns>
        [Obsolete("Use IProcessDefinitionServices istead")]
        public static CCategoryCollection getCategories(string sApplicationName)
        {
            // Categories are looked up by application name, not by identifier.
            return processDefinitionServices.getCategories(sApplicationName);
        }

        /// <summary>
        /// Gets the category list for an application
        /// </summary>
        /// <param name="sApplicationName"></param>
        /// <param name="cultureName"></param>
        /// <returns>Collection of CCategory</returns>
        [Obsolete("Use IProcessDefinitionServices istead")]
        public static CCategoryCollection getCategories(string sApplicationName, string cultureName)
        {
            // Same as above, with a culture name passed through for the service to use.
            return processDefinitionServices.getCategories(sApplicationName, cultureName);
        }

        /// <summary>
        /// Gets the workflowclass list for a category
        /// </summary>
        /// <param name="sCategoryName"></param>
        /// <returns>Collection of CWorkflowClasses</returns>
        [Obsolete("Use IProcessDefinitionServices istead")]
        public static CWorkflowClassesCollection getWorkflowClasses(string sCategoryName)
        {
            // Workflow classes are looked up by category name, not by identifier.
            return processDefinitionServices.getWorkflowClasses(sCategoryName);
        }

        /// <summary>
        /// Gets the process definition id given the name of the process definition.
        /// </summary>
        /// <param name="sProcDefName"></param>
        /// <returns>Process definition Id</returns>
        [Obsolete("Use IProcessDefinitionServices istead")]
        public static int getProcessDefinitionId(string sProcDefName)
        {
            // Looks up by name and returns an int identifier; the service decides what happens
            // when the name is missing or used more than once.
            return processDefinitionServices.getProcessDefinitionId(sProcDefName);
        }

        /// <summary>
        /// Gets the process definition id (Guid) given the name of the process definition.
        /// </summary>
        /// <param name="sProcDefName"></param>
        /// <returns>Process definition Guid</returns>
        [Obsolete("Use IProcessDefinitionServices istead")]
        public static Guid getProcessDefinitionGuid(string sProcDefName)
        {
            // Same name lookup as above, returning the Guid form of the identifier.
            return processDefinitionServices.getProcessDefinitionGuid(sProcDefName);
        }
    }
}
