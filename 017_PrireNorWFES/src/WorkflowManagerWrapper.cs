/*
 * Adapts web-layer calls to the workflow engine by first loading the caller's credential from user
 * name and domain through the authentication service, then looking up the case and the work item
 * by guid in the data context. Each facade method then reopens the process instance with
 * CProcessManager and finds the engine's CWorkItem by the stored id. ExecuteTaskAction finds the
 * clicked button in the task form's JSON and runs either its rule or its interface. DoWorkItem
 * advances the work item only when it is not completed. A missing case or work item raises
 * ClosedWorkItemException.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Prirenor.Metadata;
using Prirenor.Metadata.Cache;
using Prirenor.Metadata.Entities;
using Prirenor.Metadata.Forms;
using Prirenor.Metadata.Interfaces;
using PrireNor.Authentication;
using PrireNor.Defs;
using PrireNor.Rules;
using PrireNor.WFES.ExceptionManagement.WFE;
using PrireNor.WFES.Interfaces.DataServices;
using PrireNor.WFES.Interfaces.Model;
using Prirenor.Injection.Attributes;
using Prirenor.Injection;
using PrireNor.Authentication.Service;
using Prirenor.DataServices;
using Prirenor.BusinessEntities.Processes;
using Prirenor.DA;
using Prirenor.BusinessEntities.Security;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using PrireNor.Web.Interfaces.Integration.Exception;
using Prirenor.UtilCommon;
using PrireNor.Configuration;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.WFES
{
    /// <summary>
    /// Facade for the workflow manager engine, this class calls the Workflow Manager of the engine
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.InstancePerDependency)]
    internal class WorkflowManagerWrapper : Web.Interfaces.WorkflowEngine.IWorkflowManagerFacade
    {
        /// <summary>
        /// metadata manager
        /// </summary>
        private IMetadataManager _metadataManager;

        /// <summary>
        /// cache manager
        /// </summary>
        private ICacheManager _cache;


        /// <summary>
        /// Initializes a new instance of the <see cref="WorkflowManagerWrapper" /> class.
        /// </summary>
        public WorkflowManagerWrapper(IMetadataManager metadataManager, ICacheManager cache)
        {
            // The metadata manager is read by GetMailButtonsMetadata to fetch the task's form
            // definition.
            _metadataManager = metadataManager;
            _cache = cache;
        }

        void Web.Interfaces.WorkflowEngine.IWorkflowManagerFacade.ValidateFromEmailAddress(string userName, string domain, string fromEmailAddress)
        {
            CCredential credentials = ServiceLocator.GlobalLazyComponentForLegacyCode<IAuthenticationService>.Service.LoadCredential(domain, userName) as CCredential;

            if (credentials != null && fromEmailAddress != null && !fromEmailAddress.ToLower().Equals(credentials.UserProperties["contactemail"].ToString().ToLower()))
            {
                throw new EmailValidationException(BaseApplicationException.ENumberError.USERMAILVALIDATION, "Email does not belongs to user.");
            }
        }

        /// <summary>
        /// <see cref="PrireNor.Web.Interfaces.WorkflowEngine.IWorkflowManagerFacade.ExecuteTaskAction"/> 
        /// </summary>
        void Web.Interfaces.WorkflowEngine.IWorkflowManagerFacade.ExecuteTaskAction(Guid actionButtonGuid, Guid caseGuid, Guid workItemGuid, string userName, string domain)
        {
            // The credential comes from an "as" cast, so it is null when the service returns
            // another type; it is passed on to the engine calls as it is.
            CCredential credentials = ServiceLocator.GlobalLazyComponentForLegacyCode<IAuthenticationService>.Service.LoadCredential(domain, userName) as CCredential;
            WorkflowCase wfCase = DataContext.Processes.GetWorkflowCaseByGuid(caseGuid);
            // A missing case and a missing work item raise the same closed work item error, and
            // both messages carry the work item guid.
            if (wfCase == null)
            {
                throw new ClosedWorkItemException(BaseApplicationException.ENumberError.EXPIREDWORKITEM,
                    "Closed Work Item, guid: " + workItemGuid.ToString());
            }
            WorkItem wierWorkItem = DataContext.Processes.GetObjectByGuid<WorkItem>(workItemGuid);
            if (wierWorkItem == null)
            {
                throw new ClosedWorkItemException(BaseApplicationException.ENumberError.EXPIREDWORKITEM,
                    "Closed Work Item, guid: " + workItemGuid.ToString());
            }
            // The engine's process instance is rebuilt for the case id so that the rule or
            // interface runs against the CWorkItem and its scope, not against the data entity.
            CProcess workItemCase = CProcessManager.getProcessInstance(credentials, wfCase.Id);
            CWorkItem wkItem = workItemCase.getWorkItemById(wierWorkItem.Id);
            string ruleref;
            // A task with no form yields null here, and the method then returns without doing
            // anything.
            JArray bodyButtons = GetMailButtonsMetadata(wkItem.Task.Guid);
            if (bodyButtons != null)
            {
                foreach (JToken bodyButton in bodyButtons)
                {
                    // Guid.ToString gives the lowercase hyphenated form, so the button's guid in
                    // the JSON must be written the same way to match.
                    if (bodyButton["guid"].ToString().Equals(actionButtonGuid.ToString()))
                    {
                        JToken functions = bodyButton["properties"]["buttonrule"];
                        if (functions != null)
                        {
                            // When a button rule holds both a rule and an interface, only the rule
                            // runs.
                            if (functions["rule"] != null)
                            {
                                ruleref = functions["rule"]["baref"]["ref"].ToString();
                                // The rule is looked up by the guid in the JSON and its RuleGuid
                                // is passed on; an unknown guid falls back to Guid.Empty.
                                Guid temp = CRuleManager.getRule(new Guid(ruleref))?.RuleGuid ?? Guid.Empty;

                                CRuleEngine.evalRule(temp, wkItem.APIWorkItem.Scope, string.Empty, string.Empty, credentials, wkItem.APIWorkItem, 0);
                                // The method stops at the first matching button; if no button
                                // matches, or the match has no rule or interface, nothing runs.
                                return;
                            }
                            else if (functions["interface"] != null)
                            {
                                ruleref = functions["interface"]["baref"]["ref"].ToString();
                                InterfaceManagerDataModel dataModel = new InterfaceManagerDataModel();
                                dataModel.GuidInterfaceInstance = ruleref;
                                dataModel.IdInterfaceInstance = -1;
                                // The task display name is used when it is set and non-empty,
                                // otherwise the task name; with no work item or task it is empty.
                                dataModel.TaskName = wkItem == null ? string.Empty : wkItem.Task == null ? string.Empty : (wkItem.Task.DisplayName == null || wkItem.Task.DisplayName == string.Empty) ? wkItem.Task.Name : wkItem.Task.DisplayName;
                                dataModel.AppEntityName = wkItem != null && wkItem.Process != null ? wkItem.Process.ProcessDefinition.Category.Application.Name : string.Empty;
                                dataModel.WorkItemId = wkItem != null ? wkItem.Id.ToString() : string.Empty;
                                dataModel.SupportScopes = wkItem != null && wkItem.Process != null && wkItem.Process.ProcessDefinition.SupportsScopes;
                                dataModel.Caller = InterfaceManagerDataModel.InterfaceCaller.TaskEvent;
                                // Unlike the lines above, this reads wkItem.Scope without a null
                                // check.
                                dataModel.Scopeable = wkItem.Scope;
                                dataModel.ContextXPath = string.Empty;
                                Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IInterfaceManager>.Service.Invoke(dataModel);
                                return;
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Gets the mail buttons metadata.
        /// </summary>
        /// <param name="idTask">The id task.</param>
        /// <returns></returns>
        public JArray GetMailButtonsMetadata(Guid idTask)
        {
            // Get the current task body button rule
            List<Prirenor.Metadata.Forms.Form> taskForm = _metadataManager.GetByParentId<Prirenor.Metadata.Forms.Form>(idTask, LoadType.FullLoad);
            // Only the first form returned for the task is read.
            if (taskForm.Count > 0)
            {
                var vJson = (JObject)JsonConvert.DeserializeObject(taskForm[0].Json);
                // A form JSON without a "buttons" property gives null here, because casting a null
                // token to JArray yields null.
                var vJButton = (JArray)vJson["buttons"];
                return vJButton;
            }
            return null;
        }

        /// <summary>
        /// <see cref="PrireNor.Web.Interfaces.WorkflowEngine.IWorkflowManagerFacade.DoWorkItem"/> 
        /// </summary>
        void Web.Interfaces.WorkflowEngine.IWorkflowManagerFacade.DoWorkItem(Guid caseGuid, Guid workItemGuid, string userName, string domain, XmlDocument xmlEntities)
        {
            CCredential credentials = ServiceLocator.GlobalLazyComponentForLegacyCode<IAuthenticationService>.Service.LoadCredential(domain, userName) as CCredential;
            WorkflowCase wfCase = DataContext.Processes.GetWorkflowCaseByGuid(caseGuid);
            WorkItem wierWorkItem = DataContext.Processes.GetObjectByGuid<WorkItem>(workItemGuid);
            // Both lookups are checked together before either result is used.
            if (wfCase == null || wierWorkItem == null)
            {
                throw new ClosedWorkItemException(BaseApplicationException.ENumberError.EXPIREDWORKITEM,
                    "Closed Work Item, guid: " + workItemGuid.ToString());
            }
            CProcess workItemCase = CProcessManager.getProcessInstance(credentials, wfCase.Id);
            CWorkItem wkItem = workItemCase.getWorkItemById(wierWorkItem.Id);
            // A completed work item is refused with the closed work item error. Any other state
            // passes the case id and task id, together with the submitted entities XML, to the
            // workflow manager.
            if (wkItem.WorkItemState != EWorkItemState.Completed)
            {
                CWorkflowManager.WfManager.doWorkItem(credentials, workItemCase.Id, wkItem.Task.Id, xmlEntities, null);
            }
            else
            {
                throw new ClosedWorkItemException(BaseApplicationException.ENumberError.EXPIREDWORKITEM, "Closed Work Item, id: " + wkItem.Id);
            }
        }


    }


}
