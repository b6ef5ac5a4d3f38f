/*
 * Static helpers that business rules call to start and move workflow cases, fire events, read and
 * write entity attributes through dotted paths, and manage case access. They also list users by
 * role, position or skill, compute calendar dates, trace and log rule errors, pick assignees,
 * update ECM metadata and concatenate documents. Most public methods get a service through
 * ServiceLocator or a manager and pass their arguments on, often turning a class name into an id
 * first. Shared state lives in static fields and in the operation cache, where parameter
 * dictionaries and the SII flag are added before an inner call and removed in finally.
 */
using System;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using System.Data;
using System.Xml;
using System.Linq;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Text.RegularExpressions;
using PrireNor.Authentication;
using PrireNor.Authentication.Service;
using PrireNor.Defs;
using PrireNor.EntityManager;
using PrireNor.EntityManager.EntityFacade;
using PrireNor.WFES;
using PrireNor.Rules.BusinessPolicies;
using PrireNor.Organization;
using PrireNor.Organization.Calendars;
using PrireNor.Util.CHelperService;
using PrireNor.Cache;
using PrireNor.Organization.UserDelegate;
using PrireNor.WFES.DA;
using PrireNor.WFES.WFE.Share;
using PrireNor.WFES.Messaging;
using PrireNor.Util.Traces;
using Prirenor.Injection;
using Prirenor;
using Prirenor.Diagnostics.Collector;
using Prirenor.DA;
using Prirenor.Trace;
using Prirenor.Expression;
using PrireNor.ContentManager;
using PrireNor.PAL;
using PrireNor.PAL.historylog;
using PrireNor.PAL.XPath;
using PrireNor.PAL.XPath.FileManager;
using PrireNor.SOA;
using PrireNor.SOA.Query;
using PrireNor.SOA.WorkFlowManager;
using PrireNor.Util.ExceptionManagement;
using PrireNor.Util.Resources;
using Prirenor.Metadata;
using Prirenor.Interfaces.Entities;
using PrireNor.EntityManager.Entities;
using Prirenor.BusinessEntities.Rules.Policies;
using Prirenor.UtilCommon;
using Prirenor.UtilCommon.Scheduler.VOs;
using PrireNor.Web.Interfaces.DocumentTemplates;
using Prirenor.WFES.ProcessEngine.Sequence;
using PrireNor.Defs.AppDomains.Interfaces;
using Microsoft.JScript;
using PrireNor.Defs.Traces;
using System.Threading;
using PrireNor.Globalization;
using System.Web;
using PrireNor.Web.Interfaces.PersonalInformation;
using PrireNor.Globalization.TimeZone;
using PrireNor.Commons;
using PrireNor.Defs.WFES;
using PrireNor.EntityManager.Util;
using PrireNor.PAL.BeanUtils;
using PrireNor.WFES.Interfaces;
using PrireNor.WFES.WFE.Assignation;
using PrireNor.Web.Interfaces.CaseSummary;
using Prirenor.DA.Defs;
using Prirenor.Expression.Elements;
using Prirenor.Expression.Elements.Binary;
using Prirenor.Interfaces.Settings;
using Prirenor.Settings;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Util
{
    public class CHelper
    {
        /// <summary>
        /// Domain and user name passed to LoadUser to build the credential that AdmonCredential
        /// caches.
        /// </summary>
        private const string AdmonDomain = "domain";
        private const string AdmonUsername = "admon";
        /// <summary>
        /// Call text searched for in a failing rule line; logError skips writing the error file
        /// when the failing line contains it, because RaiseErrorIntermediateEvent always ends by
        /// throwing.
        /// </summary>
        private const string FunctionRaiseErrorIntermediateEvent = "CHelper.RaiseErrorIntermediateEvent";

        /// <summary>
        /// Backing field for AdmonCredential; null until the first read.
        /// </summary>
        private static CCredential _admonCredential;

        /// <summary>
        /// Built once when the type loads; TraceStrategyBuilder chooses between the cloud and
        /// on-premise rule trace strategies, and every file write in this class goes through it.
        /// </summary>
        private static readonly ITraceStrategy<TracePropertiesBase> _traceStrategy = TraceStrategyBuilder.GetStrategy<RulesCloudTraceStrategy, RulesOnPremiseTraceStrategy, TracePropertiesBase>();
        /// <summary>
        /// Read once when the class is first used, so later changes to the
        /// PreventStringFilterInjection setting are not seen by BAEscapeString through this field.
        /// </summary>
        private static bool bPreventStringFilterInjection = CSettingsFactory.GetBoolean("PreventStringFilterInjection", false);
        private static int cacheddbbuild = -1;

        /// <summary>
        /// Loads the credential for AdmonDomain and AdmonUsername on first read and reuses it
        /// afterwards. doWorkItem, doWorkItemById, doWorkItemTimer, getParentProcessId and
        /// abortProcessByAdmon act under it instead of a caller's credential.
        /// </summary>
        private static CCredential AdmonCredential
        {
            get
            {
                if (_admonCredential == null)
                {
                    _admonCredential = LoadUser(AdmonDomain, AdmonUsername);
                }
                return _admonCredential;
            }
        }

        /// <summary>
        /// Returns the stakeholder manager's list as it comes, with no copy or filtering here.
        /// </summary>
        public static ArrayList GetUsersForStakeholder(string entityName)
        {
            return ServiceLocator.GlobalLazyComponentForLegacyCode<IStakeHoldeManager>.Service.GetUsersForStakeholder(entityName);
        }

        /// <summary>
        /// Copies the manager's entities into a new ArrayList, so the caller gets its own list
        /// object.
        /// </summary>
        public static ArrayList GetStakeholdersByUser(int userId)
        {
            ArrayList stakeholders = new ArrayList();
            foreach (BaseEntity entity in ServiceLocator.GlobalLazyComponentForLegacyCode<IStakeHoldeManager>.Service.GetBaseEntitiesByUser(userId))
            {
                stakeholders.Add(entity);
            }
            return stakeholders;
        }

        public static IBaseEntity GetStakeholdersByUser(int userId, string nameSh)
        {
            return ServiceLocator.GlobalLazyComponentForLegacyCode<IStakeHoldeManager>.Service.GetStakeholderEntity(userId, nameSh);
        }

        /// <summary>
        /// Starts a process of the given workflow class under the working credential of the work
        /// item running the rule, with no initial case values.
        /// </summary>
        public static CEntity NewCase(ICAPIWorkItem Me, int idWFClass)
        {
            return NewCase((CCredential)Me.WorkingCredential, new Hashtable(), idWFClass);
        }

        /// <summary>
        /// Resolves the class name to its id before creating the case; every NewCase chain ends in
        /// NewCase(CCredential, Hashtable, int).
        /// </summary>
        public static CEntity NewCase(ICAPIWorkItem Me, string wfclassName)
        {
            int idWFClass = CWorkflowManager.WfManager.GetIdWFClassByName(wfclassName);
            return NewCase((CCredential)Me.WorkingCredential, new Hashtable(), idWFClass);
        }

        public static CEntity NewCase(CAPIWorkItem Me, int idWFClass)
        {
            return NewCase(((CAPIWorkItemBase)Me).Case.WorkingCredential, new Hashtable(), idWFClass);
        }

        /// <summary>
        /// Name-based variant: resolves the workflow class id, then follows the same user lookup as
        /// NewCaseByUser(int, int).
        /// </summary>
        public static CEntity NewCaseByUser(int idUser, string wfclassName)
        {
            int idWFClass = CWorkflowManager.WfManager.GetIdWFClassByName(wfclassName);
            return NewCaseByUser(idUser, idWFClass);
        }

        /// <summary>
        /// Same user lookup as NewCaseByUser, but returns the id of the new process instead of its
        /// application entity.
        /// </summary>
        public static int NewCaseByUserCprocess(int idUser, int idWFClass)
        {
            CUser user = new CUserManager().getUser(idUser);
            CCredential credential = LoadUser(user.Domain, user.UserName);
            return CWorkflowManager.WfManager.createProcessInstanceFromRule(credential, idWFClass, new Hashtable()).Id;
        }

        /// <summary>
        /// Both int-user NewCase overloads are aliases for NewCaseByUser.
        /// </summary>
        public static CEntity NewCase(int idUser, string wfclassName)
        {
            return NewCaseByUser(idUser, wfclassName);
        }

        public static CEntity NewCase(int idUser, int idWFClass)
        {
            return NewCaseByUser(idUser, idWFClass);
        }

        /// <summary>
        /// Rejects an unknown user id with ArgumentException, then loads that user's credential by
        /// domain and user name so the case is created as that user.
        /// </summary>
        public static CEntity NewCaseByUser(int idUser, int idWFClass)
        {
            CUser user = new CUserManager().getUser(idUser);
            if (user == null)
            {
                throw new ArgumentException("idUser", string.Format("CHelper function 'NewCase'. Undefined user with id {0}", idUser));
            }
            return NewCase(LoadUser(user.Domain, user.UserName), new Hashtable(), idWFClass);
        }

        /// <summary>
        /// Resolves the class name before delegating, keeping the caller's credential and initial
        /// values.
        /// </summary>
        public static CEntity NewCase(CCredential credential, Hashtable htCase, string wfclassName)
        {
            int idWFClass = CWorkflowManager.WfManager.GetIdWFClassByName(wfclassName);
            return NewCase(credential, htCase, idWFClass);
        }

        /// <summary>
        /// Every case-creating overload ends here. Any failure is rethrown as UtilException whose
        /// message is the localized CHelper_NoNewProc text followed by the original message.
        /// </summary>
        public static CEntity NewCase(CCredential Credential, Hashtable htCase, int idWFClass)
        {
            try
            {
                return CWorkflowManager.WfManager.createProcessInstanceFromRule(Credential, idWFClass, htCase).ApplicationEntity;
            }
            catch (Exception ex)
            {
                throw new UtilException(BaseApplicationException.ENumberError.NewProcessFromRule, CResources.GetResourceString("CHelper_NoNewProc", "Could not create a new process from rule. ") + ex.Message, ex.InnerException);
            }
        }

        /// <summary>
        /// Completes the task of the given process under AdmonCredential rather than a caller
        /// credential.
        /// </summary>
        public static CProcess doWorkItem(int iProcId, int iTaskId)
        {
            return CWorkflowManager.WfManager.doWorkItem(AdmonCredential, iProcId, iTaskId);
        }

        /// <summary>
        /// Like doWorkItem but selects the work item by its id; also runs under AdmonCredential.
        /// </summary>
        public static CProcess doWorkItemById(int iProcId, long idWorkitem)
        {
            return CWorkflowManager.WfManager.doWorkItemById(AdmonCredential, iProcId, idWorkitem);
        }

        /// <summary>
        /// Each transition id in the array is converted with Convert.ToInt32, so boxed numbers and
        /// numeric strings are accepted; a non-numeric entry throws before the engine is called.
        /// </summary>
        public static CProcess doWorkItemById(int iProcId, long idWorkitem, Array arrTransitionIds)
        {
            List<int> transitionIds = new List<int>();
            foreach (object transitionId in arrTransitionIds)
            {
                transitionIds.Add(System.Convert.ToInt32(transitionId));
            }
            return CWorkflowManager.WfManager.doWorkItemById(AdmonCredential, iProcId, idWorkitem, transitionIds);
        }

        /// <summary>
        /// Passes the text to CWorkflowXmlWrapper.doWorkItem through InvokeInternalSOAMethod and
        /// returns the XML result as a string; an error code in a returned process state becomes a
        /// UtilException.
        /// </summary>
        public static string PerformActivity(string activityInfo)
        {
            return System.Convert.ToString(InvokeInternalSOAMethod("doWorkItem", new Type[] { typeof(string) }, new object[] { activityInfo }));
        }

        /// <summary>
        /// Timer-driven completion of a work item, also under AdmonCredential.
        /// </summary>
        public static CProcess doWorkItemTimer(int iProcId, long idWorkitem)
        {
            return CWorkflowManager.WfManager.doWorkItemTimer(AdmonCredential, iProcId, idWorkitem);
        }

        /// <summary>
        /// The public overloads pass either a class name or a class id, with null or 0 for the one
        /// they lack.
        /// </summary>
        public static ArrayList getSubProcessesId(ICAPIWorkItem Me)
        {
            return getSubProcessesId(Me, null, 0);
        }

        public static ArrayList getSubProcessesId(ICAPIWorkItem Me, string sWfClassName)
        {
            return getSubProcessesId(Me, sWfClassName, 0);
        }

        public static ArrayList getSubProcessesId(ICAPIWorkItem Me, int iWfClassId)
        {
            return getSubProcessesId(Me, null, iWfClassId);
        }

        /// <summary>
        /// Both the class name and the class id go to CProcessManager together with the case's
        /// credential and id.
        /// </summary>
        private static ArrayList getSubProcessesId(ICAPIWorkItem Me, string sWfClassName, int iWfClassId)
        {
            return CProcessManager.getChildProcessesId(Me.Case.WorkingCredential, Me.Case.Id, sWfClassName, iWfClassId);
        }

        /// <summary>
        /// Loads the case under the rule's credential; an unknown case yields an empty list rather
        /// than an error.
        /// </summary>
        public static ArrayList getAssignedWorkItems(ICAPIWorkItem Me, int iCaseId, int iCurrAssigneeId, bool bIncludeSubProcs)
        {
            ArrayList workItems = new ArrayList();
            CProcess process = CWorkflowManager.WfManager.getProcessInstance(Me.Case.WorkingCredential, iCaseId);
            if (process != null)
            {
                getAssignedWorkItemsRecursively(process, ref workItems, iCurrAssigneeId, bIncludeSubProcs);
            }
            return workItems;
        }

        /// <summary>
        /// Depth first: when subprocesses are included, each child's tree is walked before this
        /// process adds its own current work items, so the descendants' items come first in the
        /// list. Only items for which isAlreadyAssignee is true for the given user are added.
        /// </summary>
        private static void getAssignedWorkItemsRecursively(CProcess proc, ref ArrayList alWorkItems, int iCurrAssigneeId, bool bIncludeSubProcs)
        {
            if (proc != null)
            {
                if (bIncludeSubProcs)
                {
                    foreach (object childProcess in proc.getChildProcesses())
                    {
                        getAssignedWorkItemsRecursively((CProcess)childProcess, ref alWorkItems, iCurrAssigneeId, bIncludeSubProcs);
                    }
                }
                foreach (CWorkItem workItem in proc.CurrentWorkItems)
                {
                    if (workItem.isAlreadyAssignee(iCurrAssigneeId))
                    {
                        alWorkItems.Add(workItem);
                    }
                }
            }
        }

        /// <summary>
        /// Clears the subprocess entries recorded for this case and the work item's task.
        /// </summary>
        public static void clearSubProcessMultiInstances(ICAPIWorkItem Me)
        {
            CTask.clearSubProcessEntries(Me.Case.Id, Me.Task.Id);
        }

        /// <summary>
        /// When the name does not resolve (id 0), the text itself is tried as a numeric class id,
        /// so "12" selects class 12; text that is neither leaves the id at 0.
        /// </summary>
        public static ArrayList getSiblingProcessesId(ICAPIWorkItem me, string wfclassName)
        {
            int idWFClass = CWorkflowManager.WfManager.GetIdWFClassByName(wfclassName);
            if (idWFClass == 0)
            {
                int.TryParse(wfclassName, out idWFClass);
            }
            return getSiblingProcessesId(me, idWFClass);
        }

        /// <summary>
        /// Siblings are the processes under the same parent as this case, filtered by class id.
        /// </summary>
        public static ArrayList getSiblingProcessesId(ICAPIWorkItem Me, int iWfClassId)
        {
            return CProcessManager.getSiblingProcessesId(Me.Case.Id, Me.Case.ParentProcessId, iWfClassId);
        }

        /// <summary>
        /// Variant that also passes whether inactive siblings are included; the name is resolved
        /// without the numeric fallback used above.
        /// </summary>
        public static ArrayList getSiblingProcessesId(ICAPIWorkItem me, string wfclassName, bool includeInactives)
        {
            int idWFClass = CWorkflowManager.WfManager.GetIdWFClassByName(wfclassName);
            return getSiblingProcessesId(me, idWFClass, includeInactives);
        }

        public static ArrayList getSiblingProcessesId(ICAPIWorkItem Me, int iWfClassId, bool bIncludeInactives)
        {
            return CProcessManager.getSiblingProcessesId(Me.Case.Id, Me.Case.ParentProcessId, iWfClassId, bIncludeInactives);
        }

        /// <summary>
        /// Loads the case with id iFromCaseId from the current application's entity and assigns
        /// each of its attribute values to the attribute of the same name on this case's entity.
        /// </summary>
        public static void mapPropertiesInto(ICAPIWorkItem Me, int iFromCaseId)
        {
            CEntity sourceEntity = CEntityManager.GetEntity(((CApplicationVO)Me.Case.ProcessDefinition.Category.Application).Name, iFromCaseId);
            CEntity targetEntity = ((CAPICase)Me.Case).ApplicationEntity;
            foreach (CAttribute attribute in ((Hashtable)sourceEntity.Attributes).Values)
            {
                targetEntity.Attributes[attribute.Name].Value = attribute.Value;
            }
        }

        /// <summary>
        /// Overloads without a class pass 0 as the class id.
        /// </summary>
        public static bool thereAreOpenProcesses(string sCaseNumber)
        {
            return thereAreOpenProcesses(sCaseNumber, 0);
        }

        public static bool thereAreOpenProcesses(string caseNumber, string wfclassName)
        {
            int idWFClass = CWorkflowManager.WfManager.GetIdWFClassByName(wfclassName);
            return thereAreOpenProcesses(caseNumber, idWFClass);
        }

        /// <summary>
        /// True when CProcessManager reports at least one open process for the case number within
        /// the given class.
        /// </summary>
        public static bool thereAreOpenProcesses(string sCaseNumber, int iWfClassId)
        {
            bool openProcesses = false;
            if (CProcessManager.getOpenProcessesId(sCaseNumber, iWfClassId).Count > 0)
            {
                openProcesses = true;
            }
            return openProcesses;
        }

        /// <summary>
        /// The one-argument form passes 0 as the class id.
        /// </summary>
        public static ArrayList getOpenProcessesId(string sRadNumber)
        {
            return getOpenProcessesId(sRadNumber, 0);
        }

        public static ArrayList getOpenProcessesId(string caseNumber, string wfclassName)
        {
            int idWFClass = CWorkflowManager.WfManager.GetIdWFClassByName(wfclassName);
            return getOpenProcessesId(caseNumber, idWFClass);
        }

        public static ArrayList getOpenProcessesId(string sRadNumber, int iWfClassId)
        {
            return CProcessManager.getOpenProcessesId(sRadNumber, iWfClassId);
        }

        public static void changeParentProcess(ICAPIWorkItem Me, int iNewParentCaseId)
        {
            throw new NotSupportedException("There is a business rule executing a method that is no longer supported: CHelper.changeParentProcess.\nContact support for assistance.;");
        }

        public static int getParentProcessId(int caseId, string wfclassName)
        {
            int idWFClass = CWorkflowManager.WfManager.GetIdWFClassByName(wfclassName);
            return getParentProcessId(caseId, idWFClass);
        }

        /// <summary>
        /// Walks up from the given process through its parents and returns the first ancestor whose
        /// class id equals iWfClassId. If none matches, a non-zero class id gives 0, while class id
        /// 0 gives the topmost process reached, or the starting process when it has no parent.
        /// Example: process 30 under 20 under 10, with class matching 20, returns 20.
        /// </summary>
        public static int getParentProcessId(int iProcId, int iWfClassId)
        {
            CProcess process = CProcessManager.getProcessInstance(AdmonCredential, iProcId);
            while (process.ParentProcessId > 0)
            {
                process = process.getParentProcess();
                if (process.ProcessDefinition.ProcDefClassId == iWfClassId)
                {
                    return process.Id;
                }
            }
            if (iWfClassId != 0)
            {
                return 0;
            }
            return process.Id;
        }

        /// <summary>
        /// Users that have taken part in the case, as reported by CLogger.
        /// </summary>
        public static ArrayList getCaseUsers(string sRadNumber)
        {
            return CLogger.getCaseUsers(sRadNumber);
        }

        /// <summary>
        /// Wraps the process in a CAPICase using the current user's credential, or a null
        /// credential when no current user is found.
        /// </summary>
        public static CAPICase getCaseById(int idCase)
        {
            CUser user = new CUserManager().GetCUser();
            CCredential credential = null;
            if (user != null)
            {
                credential = new CCredential(user);
            }
            return new CAPICase(CProcessManager.getProcessInstance(credential, idCase));
        }

        /// <summary>
        /// Returns false without calling the engine when activity sharing is disabled; otherwise
        /// returns what ShareWorkItem reports.
        /// </summary>
        public static bool ShareActivity(long workItemId)
        {
            bool shared = false;
            if (PrireNor.WFES.WFE.Share.ShareActivity.IsEnabled)
            {
                shared = CWorkflowManager.WfManager.ShareWorkItem(workItemId, true);
            }
            return shared;
        }

        /// <summary>
        /// Link text comes from the system messages service.
        /// </summary>
        public static string GetCaseLink(long idCase)
        {
            return ServiceLocator.GlobalLazyComponentForLegacyCode<ISystemMessagesService>.Service.GetCaseLink(idCase);
        }

        /// <summary>
        /// Asks the authentication service for the credential; the as cast yields null when the
        /// service returns another credential type.
        /// </summary>
        private static CCredential LoadUser(string sDomain, string sUserName)
        {
            return ServiceLocator.GlobalLazyComponentForLegacyCode<IAuthenticationService>.Service.LoadCredential(sDomain, sUserName) as CCredential;
        }

        /// <summary>
        /// Triggers an event on case iCaseId. With a work item, its pending case properties are
        /// persisted first, and the event may be a name or an id. With a bare CCredential the event
        /// is always converted to an int id, so a non-numeric name throws. Any other first argument
        /// returns null without raising anything. The final false is the only difference from
        /// postEvent.
        /// </summary>
        public static CProcess setEvent(object CapiWICredential, int iCaseId, object oEventNameId, Hashtable htProperties)
        {
            CProcess process = null;
            if (CapiWICredential is ICAPIWorkItem)
            {
                ICAPIWorkItem workItem = (ICAPIWorkItem)CapiWICredential;
                ((CAPICase)workItem.Case).persistProperties(workItem.Id);
                if (oEventNameId is string)
                {
                    process = CWorkflowManager.WfManager.setEventFromRule(workItem, iCaseId, oEventNameId.ToString(), htProperties, false);
                }
                else
                {
                    process = CWorkflowManager.WfManager.setEventFromRule(workItem, iCaseId, System.Convert.ToInt32(oEventNameId), htProperties, false);
                }
            }
            else if (CapiWICredential is CCredential)
            {
                process = CWorkflowManager.WfManager.setEventFromRule((CCredential)CapiWICredential, iCaseId, System.Convert.ToInt32(oEventNameId), htProperties, false);
            }
            return process;
        }

        /// <summary>
        /// Same dispatch as setEvent, but passes true as the last argument of setEventFromRule.
        /// </summary>
        public static CProcess postEvent(object CapiWICredential, int iCaseId, object oEventNameId, Hashtable htProperties)
        {
            CProcess process = null;
            if (CapiWICredential is ICAPIWorkItem)
            {
                ICAPIWorkItem workItem = (ICAPIWorkItem)CapiWICredential;
                ((CAPICase)workItem.Case).persistProperties(workItem.Id);
                if (oEventNameId is string)
                {
                    process = CWorkflowManager.WfManager.setEventFromRule(workItem, iCaseId, oEventNameId.ToString(), htProperties, true);
                }
                else
                {
                    process = CWorkflowManager.WfManager.setEventFromRule(workItem, iCaseId, System.Convert.ToInt32(oEventNameId), htProperties, true);
                }
            }
            else if (CapiWICredential is CCredential)
            {
                process = CWorkflowManager.WfManager.setEventFromRule((CCredential)CapiWICredential, iCaseId, System.Convert.ToInt32(oEventNameId), htProperties, true);
            }
            return process;
        }

        /// <summary>
        /// Shorter suspend and resume overloads fill in 0 for the template and null for the root
        /// entity and surrogate key.
        /// </summary>
        public static void suspendProcess(ICAPIWorkItem Me, int iCaseId, EProcessSuspendResumeOptions eSuspendResumeOptions)
        {
            suspendProcess(Me, iCaseId, eSuspendResumeOptions, 0, null, null);
        }

        public static void suspendProcess(ICAPIWorkItem Me, int iCaseId, EProcessSuspendResumeOptions eSuspendResumeOptions, int iTemplateId)
        {
            suspendProcess(Me, iCaseId, eSuspendResumeOptions, iTemplateId, null, null);
        }

        /// <summary>
        /// All suspend overloads end here, under the credential of the case running the rule.
        /// </summary>
        public static void suspendProcess(ICAPIWorkItem Me, int iCaseId, EProcessSuspendResumeOptions eSuspendResumeOptions, int iTemplateId, string sRootEntityName, object oSurrogateKey)
        {
            CWorkflowManager.WfManager.suspendProcessInstanceFromRule(Me.Case.WorkingCredential, iCaseId, eSuspendResumeOptions, iTemplateId, sRootEntityName, oSurrogateKey);
        }

        public static void resumeProcess(ICAPIWorkItem Me, int iCaseId, EProcessSuspendResumeOptions eSuspendResumeOptions)
        {
            resumeProcess(Me, iCaseId, eSuspendResumeOptions, 0, null, null);
        }

        public static void resumeProcess(ICAPIWorkItem Me, int iCaseId, EProcessSuspendResumeOptions eSuspendResumeOptions, int iTemplateId)
        {
            resumeProcess(Me, iCaseId, eSuspendResumeOptions, iTemplateId, null, null);
        }

        /// <summary>
        /// All resume overloads end here, under the credential of the case running the rule.
        /// </summary>
        public static void resumeProcess(ICAPIWorkItem Me, int iCaseId, EProcessSuspendResumeOptions eSuspendResumeOptions, int iTemplateId, string sRootEntityName, object oSurrogateKey)
        {
            CWorkflowManager.WfManager.resumeProcessInstanceFromRule(Me.Case.WorkingCredential, iCaseId, eSuspendResumeOptions, iTemplateId, sRootEntityName, oSurrogateKey);
        }

        public static void abortProcess(ICAPIWorkItem Me, int iCaseId, EProcessAbortOptions eAbortOptions)
        {
            abortProcess(Me, iCaseId, eAbortOptions, null);
        }

        /// <summary>
        /// Persists the work item's pending case properties before aborting, so values set earlier
        /// in the rule are saved before the abort runs.
        /// </summary>
        public static void abortProcess(ICAPIWorkItem Me, int iCaseId, EProcessAbortOptions eAbortOptions, string sAbortReason)
        {
            ((CAPICase)Me.Case).persistProperties(Me.Id);
            CWorkflowManager.WfManager.abortProcessInstanceFromRule(Me.Case.WorkingCredential, iCaseId, eAbortOptions, sAbortReason);
        }

        /// <summary>
        /// Abort without a work item, under AdmonCredential; no properties are persisted first.
        /// </summary>
        public static void abortProcessByAdmon(int iCaseId, EProcessAbortOptions eAbortOptions, string sAbortReason)
        {
            CWorkflowManager.WfManager.abortProcessInstanceFromRule(AdmonCredential, iCaseId, eAbortOptions, sAbortReason);
        }

        /// <summary>
        /// The CaseAccessManager is disposed by the using block even when granting fails; any
        /// failure is rethrown as a plain Exception with the original as inner exception.
        /// </summary>
        public static void GrantCaseAccess(int idCase, int idUser)
        {
            try
            {
                using (CaseAccessManager caseAccessManager = new CaseAccessManager())
                {
                    caseAccessManager.GrantCaseAccessByIdCase(idCase, idUser);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not grant access to the user.", ex);
            }
        }

        /// <summary>
        /// The ids are converted to ints first, so a non-numeric entry fails before any access is
        /// granted.
        /// </summary>
        public static void GrantCaseAccessToUsers(int idCase, ArrayList users)
        {
            try
            {
                List<int> userIds = ConvertArrayListToList(users);
                ServiceLocator.GlobalLazyComponentForLegacyCode<ICaseAccessServices>.Service.GrantCaseAccessByIdCase(idCase, userIds);
            }
            catch (Exception ex)
            {
                throw new Exception("Could not grant access to the users.", ex);
            }
        }

        /// <summary>
        /// Converts each element with Convert.ToInt32, so numeric strings and other numeric types
        /// pass while non-numeric text throws; shared by the access methods that take id lists.
        /// </summary>
        private static List<int> ConvertArrayListToList(ArrayList users)
        {
            List<int> ids = new List<int>();
            foreach (object id in users)
            {
                ids.Add(System.Convert.ToInt32(id));
            }
            return ids;
        }

        /// <summary>
        /// Disposal and error wrapping work as in GrantCaseAccess.
        /// </summary>
        public static void RevokeCaseAccess(int idCase, int idUser)
        {
            try
            {
                using (CaseAccessManager caseAccessManager = new CaseAccessManager())
                {
                    caseAccessManager.RevokeCaseAccessByIdCase(idCase, idUser);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not revoke access to the user.", ex);
            }
        }

        public static void RevokeCaseAccessToUsers(int idCase, ArrayList users)
        {
            try
            {
                List<int> userIds = ConvertArrayListToList(users);
                ServiceLocator.GlobalLazyComponentForLegacyCode<ICaseAccessServices>.Service.RevokeCaseAccessByIdCase(idCase, userIds);
            }
            catch (Exception ex)
            {
                throw new Exception("Could not revoke access to the users.", ex);
            }
        }

        /// <summary>
        /// Clears the permissions of every listed case in one service call.
        /// </summary>
        public static void ClearCaseAccess(ArrayList idCases)
        {
            try
            {
                List<int> caseIds = ConvertArrayListToList(idCases);
                ServiceLocator.GlobalLazyComponentForLegacyCode<ICaseAccessServices>.Service.ClearCasePermissions(caseIds);
            }
            catch (Exception ex)
            {
                throw new Exception("Could not revoke access to the users.", ex);
            }
        }

        /// <summary>
        /// Unlike the list overload, swallows any failure and reports it as false.
        /// </summary>
        public static bool ClearCaseAccess(int idCase)
        {
            try
            {
                ServiceLocator.GlobalLazyComponentForLegacyCode<ICaseAccessServices>.Service.ClearCasePermissions(idCase);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Failures are rethrown wrapped; on success the service's list replaces the empty one
        /// created here.
        /// </summary>
        public static ArrayList GetCaseAccessUsers(int idCase)
        {
            ArrayList users = new ArrayList();
            try
            {
                users = ServiceLocator.GlobalLazyComponentForLegacyCode<ICaseAccessServices>.Service.GetCaseAccessUsers(idCase);
            }
            catch (Exception ex)
            {
                throw new Exception("Could not GetUsersAuthorized.", ex);
            }
            return users;
        }

        /// <summary>
        /// Looks up a vocabulary definition by name from the most specific scope to the least:
        /// process definition version, then its workflow class, then its application, then global
        /// constants, and finally by name alone. Without a work item only the last two lookups run.
        /// An XPath definition is evaluated against the work item's scope; a constant definition
        /// returns its stored value.
        /// </summary>
        public static object resolveVocabulary(ICAPIWorkItem Me, string definitionName)
        {
            VocabularyDefinition definition = null;
            ArrayList definitions = new ArrayList();
            if (Me != null)
            {
                CProcessDefinition processDefinition = null;
                try
                {
                    processDefinition = Me.Case.ProcessDefinition;
                }
                catch (Exception)
                {
                    // When the case's process definition cannot be read, the exact definition is
                    // loaded from the workflow id of the context's scope definition.
                    processDefinition = CProcessDefinitionManager.GetExactProcessDefinition((CCredential)null, ((IScopeable)Me.Context).Definition.getIdWorkflow());
                }
                definitions = ServiceLocator.GlobalLazyComponentForLegacyCode<IWebAppPolicyManager>.Service.GetConstantDefinitions(0, 0, processDefinition.Id);
                definition = FindDefinition(definitionName, definitions);
                if (definition == null)
                {
                    definitions = ServiceLocator.GlobalLazyComponentForLegacyCode<IWebAppPolicyManager>.Service.GetConstantDefinitions(0, processDefinition.ProcDefClassId, 0);
                    definition = FindDefinition(definitionName, definitions);
                }
                if (definition == null)
                {
                    definitions = ServiceLocator.GlobalLazyComponentForLegacyCode<IWebAppPolicyManager>.Service.GetConstantDefinitions(((CApplicationVO)processDefinition.Category.Application).Id, 0, 0);
                    definition = FindDefinition(definitionName, definitions);
                }
            }
            if (definition == null)
            {
                definitions = ServiceLocator.GlobalLazyComponentForLegacyCode<IWebAppPolicyManager>.Service.GetConstantDefinitions(0, 0, 0);
                definition = FindDefinition(definitionName, definitions);
            }
            if (definition == null)
            {
                definition = ServiceLocator.GlobalLazyComponentForLegacyCode<IWebAppPolicyManager>.Service.GetVocabularyDefinitionByName(definitionName);
            }
            if (definition.DefinitionType == EDefinitionType.XPath)
            {
                return ((IXPathable)Me.Scope).getXPath(definition.XPathExpression);
            }
            return definition.ConstantValue;
        }

        /// <summary>
        /// Linear search by exact, case-sensitive name; returns the first match or null.
        /// </summary>
        private static VocabularyDefinition FindDefinition(string definitionName, ArrayList definitions)
        {
            if (definitions.Count > 0)
            {
                foreach (VocabularyDefinition definition in definitions)
                {
                    if (definition.Name == definitionName)
                    {
                        return definition;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns null for a null or DBNull key and for any failure while loading the entity or
        /// reading the attribute, so callers cannot tell a missing record from an empty value.
        /// </summary>
        public static object getAttrib(int iEntityId, object oEntityKey, string sAttribName)
        {
            if (oEntityKey == null || oEntityKey == DBNull.Value)
            {
                return null;
            }
            try
            {
                return CEntityManager.GetEntity(iEntityId, oEntityKey).Attributes[sAttribName].Value;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Follows a dotted path across related entities. Example: for "Customer.Address" it reads
        /// Customer on this entity; because that is not the last part and points to a related
        /// entity, it loads that entity by the Customer value and reads Address there. The last
        /// part's value is returned; any failure along the way yields null.
        /// </summary>
        public static object getAttrib(string sEntityName, object oEntityKey, string sAttribName)
        {
            CEntity entity = null;
            CAttribute attribute = null;
            if (oEntityKey == null || oEntityKey == DBNull.Value)
            {
                return null;
            }
            try
            {
                entity = CEntityManager.GetEntity(sEntityName, oEntityKey);
                string[] attributeNames = sAttribName.Split('.');
                for (int index = 0; index < attributeNames.Length; index++)
                {
                    attribute = entity.Attributes[attributeNames[index]];
                    if (index < attributeNames.Length - 1 && attribute.IdRelatedEntity > 0)
                    {
                        entity = CEntityManager.GetEntity(System.Convert.ToInt32(attribute.IdRelatedEntity), attribute.Value);
                    }
                }
                return attribute.Value;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Pushes the filter parameters into the operation cache under
        /// ENTITY_FILTER_PARAMETER_STACK for the duration of the lookup and removes that key in
        /// finally, even when no parameters were added.
        /// </summary>
        public static object getEntityAttrib(string sEntityName, string sAttibute, string sAttribWithFilter, object parameters)
        {
            try
            {
                FilterParameters filterParameters = parameters as FilterParameters;
                if (filterParameters != null)
                {
                    CCacheManager.OperationCache.Add("ENTITY_FILTER_PARAMETER_STACK", "*", (Dictionary<string, object>)filterParameters.Parameters);
                }
                return getEntityAttrib(sEntityName, sAttibute, sAttribWithFilter);
            }
            finally
            {
                ((CCacheManagerBase)CCacheManager.OperationCache).Remove("ENTITY_FILTER_PARAMETER_STACK", "*");
            }
        }

        /// <summary>
        /// Runs the filter against the entity: more than one match throws UtilException, no match
        /// returns null. When the requested attribute is the surrogate key, its value comes from
        /// SurrogateKeyValue rather than the attribute collection.
        /// </summary>
        public static object getEntityAttrib(string sEntityName, string sAttibute, string sAttribWithFilter)
        {
            CEntity entity = CEntityManager.GetEntity(sEntityName);
            CEntity[] entities = entity.GetEntityList("", "", sAttribWithFilter, "");
            if (entities.Length > 1)
            {
                throw new UtilException(BaseApplicationException.ENumberError.EntityAttribMultipleResults, " For Entity: " + sEntityName + " The condition: \"" + sAttribWithFilter + "\" return more that 1 object");
            }
            if (entities.Length != 0)
            {
                if (entity.SurrogateKey == sAttibute)
                {
                    return entities[0].SurrogateKeyValue;
                }
                return entities[0].Attributes[sAttibute].Value;
            }
            return null;
        }

        /// <summary>
        /// Count of records matching the filter, returned as an object.
        /// </summary>
        public static object entityListCount(string entityName, string filter)
        {
            return CEntityManager.GetEntity(entityName).GetEntityListCount(filter);
        }

        /// <summary>
        /// Same scoping as the parameterised getEntityAttrib but under XPATH_PARAMETER_STACK; the
        /// removal in finally clears that key, including anything BAAddXpathParameter had stored
        /// there.
        /// </summary>
        public static object entityListCount(string entityName, string filter, FilterParameters filterParameters)
        {
            try
            {
                CCacheManager.OperationCache.Add("XPATH_PARAMETER_STACK", "*", (Dictionary<string, object>)filterParameters.Parameters);
                return entityListCount(entityName, filter);
            }
            finally
            {
                ((CCacheManagerBase)CCacheManager.OperationCache).Remove("XPATH_PARAMETER_STACK", "*");
            }
        }

        /// <summary>
        /// Sets a value through a dotted path as getAttrib reads one. When an intermediate relation
        /// is empty, a new related record is added with its display attribute set to DBNull, its
        /// key is stored on the current entity, that entity is updated, and the walk continues in
        /// the new record. Example: "Customer.Name" on a record with no Customer creates a
        /// Customer, links it, then sets Name on it.
        /// </summary>
        public static bool setAttrib(string sEntityName, object oEntityKey, string sAttribName, object oAttribValue)
        {
            CEntity entity = null;
            CAttribute attribute = null;
            if (oEntityKey == null || oEntityKey == DBNull.Value)
            {
                return false;
            }
            try
            {
                entity = CEntityManager.GetEntity(sEntityName, oEntityKey);
                if (entity.Type == EntityType.CaseInfo)
                {
                    throw new InvalidSetXpathCaseInfoException();
                }
                string[] attributeNames = sAttribName.Split('.');
                for (int index = 0; index < attributeNames.Length; index++)
                {
                    attribute = entity.Attributes[attributeNames[index]];
                    if (index < attributeNames.Length - 1 && attribute.IdRelatedEntity > 0)
                    {
                        if (!IsNull(attribute.Value))
                        {
                            entity = CEntityManager.GetEntity(System.Convert.ToInt32(attribute.IdRelatedEntity), attribute.Value);
                        }
                        else
                        {
                            CEntity relatedEntity = CEntityManager.GetEntity(System.Convert.ToInt32(attribute.IdRelatedEntity));
                            relatedEntity.Attributes[relatedEntity.DisplayAttrib].Value = DBNull.Value;
                            attribute.Value = relatedEntity.Add(true);
                            entity.Update();
                            entity = relatedEntity;
                        }
                    }
                }
                attribute.Value = oAttribValue;
                entity.Update();
                return true;
            }
            catch (CParameterEntityAdministrationException)
            {
                throw;
            }
            catch (InvalidSetXpathCaseInfoException)
            {
                throw new InvalidSetXpathCaseInfoException(BaseApplicationException.ENumberError.InvalidSetXpathCaseInfo, string.Format("Cannot perform setxpath for a {0} entity, xpath={1} value={2}", EntityType.CaseInfo.ToString(), sAttribName, oAttribValue))
                {
                    Xpath = sAttribName,
                    Value = oAttribValue
                };
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Single-attribute variant by entity id: no dotted path and no CaseInfo check; null keys
        /// and ordinary failures give false.
        /// </summary>
        public static bool setAttrib(int iEntityId, object oEntityKey, string sAttribName, object oAttribValue)
        {
            if (oEntityKey == null || oEntityKey == DBNull.Value)
            {
                return false;
            }
            try
            {
                CEntity entity = CEntityManager.GetEntity(iEntityId, oEntityKey);
                entity.Attributes[sAttribName].Value = oAttribValue;
                entity.Update();
                return true;
            }
            catch (CParameterEntityAdministrationException)
            {
                throw;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Three-argument forms link through the idCase attribute.
        /// </summary>
        public static void relateFact(ICAPIWorkItem Me, string sEntityName, string sFilters)
        {
            relateFact(Me, sEntityName, sFilters, "idCase");
        }

        public static void relateXPathFact(ICAPIWorkItem Me, object item, string factName)
        {
            relateXPathFact(Me, item, factName, "idCase");
        }

        /// <summary>
        /// Evaluates the XPath on the work item first and links whatever it returns.
        /// </summary>
        public static void relateXPathFact(ICAPIWorkItem Me, string sXPath, string factName)
        {
            relateXPathFact(Me, (object)((IXPathable)Me).getXPath(sXPath), factName, "idCase");
        }

        /// <summary>
        /// Links each fact in item to the rule's scope entity by setting sAttribName only where it
        /// is still null, so facts already linked keep their link; then assigns the whole
        /// collection to factName on the work item.
        /// </summary>
        public static void relateXPathFact(ICAPIWorkItem Me, object item, string factName, string sAttribName)
        {
            ArrayList facts = GetValueAsCollection(item);
            BaseEntity scopeEntity = Me.Scope.getBaseEntity(true) as BaseEntity;
            if (facts != null)
            {
                foreach (BaseEntity fact in facts)
                {
                    if (fact.getXPath(sAttribName) == null)
                    {
                        fact.setXPath(sAttribName, scopeEntity);
                    }
                }
            }
            ((IXPathable)Me).setXPath(factName, facts);
        }

        /// <summary>
        /// Selects every row matching sFilters and stores the case id in sAttribName of each
        /// through setAttrib; a row that cannot be updated does not stop the loop.
        /// </summary>
        public static void relateFact(ICAPIWorkItem Me, string sEntityName, string sFilters, string sAttribName)
        {
            CEntity entity = CEntityManager.GetEntity(sEntityName);
            foreach (DataRow row in entity.GetDataTable("*", "", "", "", sFilters).Rows)
            {
                setAttrib(sEntityName, row[entity.SurrogateKey], sAttribName, Me.Case.Id);
            }
        }

        /// <summary>
        /// Serialises one record to XML, optionally through a named schema in the overloads below.
        /// </summary>
        public static XmlDocument ToXml(int iEntId, object oKey)
        {
            return CEntityManager.GetEntity(iEntId, oKey).ToXml();
        }

        public static XmlDocument ToXml(string sEntName, object oKey)
        {
            return CEntityManager.GetEntity(sEntName, oKey).ToXml();
        }

        public static XmlDocument ToXml(int iEntId, object oKey, string sXmlSchema)
        {
            return CEntityManager.GetEntity(iEntId, oKey).ToXml(sXmlSchema);
        }

        public static XmlDocument ToXml(string sEntName, object oKey, string sXmlSchema)
        {
            return CEntityManager.GetEntity(sEntName, oKey).ToXml(sXmlSchema);
        }

        /// <summary>
        /// The add and both update variants all call SaveEntity with the document alone.
        /// </summary>
        public static void AddEntityFromXml(XmlDocument entityInfo)
        {
            CEntityManager.SaveEntity(entityInfo);
        }

        public static void UpdateEntityFromXml(XmlDocument entityInfo)
        {
            CEntityManager.SaveEntity(entityInfo);
        }

        public static void UpdateEntityFromXml(XmlDocument entityInfo, object oKey)
        {
            CEntityManager.SaveEntity(entityInfo);
        }

        /// <summary>
        /// Returns the setting value, or the refusal message in its place when IsParamInvalid
        /// blocks the name.
        /// </summary>
        public static string getParameterValue(string paramName)
        {
            string validationMessage;
            if (IsParamInvalid(paramName, out validationMessage))
            {
                return validationMessage;
            }
            return CSettingsFactory.Settings[paramName];
        }

        /// <summary>
        /// Blocks only the DSNDB setting, compared after ToUpper so any casing matches; null names
        /// are not blocked.
        /// </summary>
        private static bool IsParamInvalid(string paramName, out string validationMessage)
        {
            validationMessage = "";
            if (paramName == null)
            {
                return false;
            }
            if (paramName.ToUpper() == "DSNDB")
            {
                validationMessage = "The requested value cannot be retrieved for security reasons.";
                return true;
            }
            return false;
        }

        /// <summary>
        /// The three null checks differ by helper: IsNull and IsEmpty use UtilCommons, IsDataNull
        /// uses the data layer's empty test.
        /// </summary>
        public static bool IsNull(object value)
        {
            return UtilCommons.IsNull(value);
        }

        public static bool IsDataNull(object value)
        {
            return CDAUtil.IsEmptyDB(value);
        }

        public static bool IsEmpty(object value)
        {
            return UtilCommons.IsEmpty(value);
        }

        /// <summary>
        /// Accepts either ',' or '.' as decimal separator when exactly one separator occurs,
        /// replacing the other one with the culture's. Example with a ',' culture: "3.7" becomes
        /// "3,7", parses to 3.7 and floors to 3. With more separators the text is parsed as is.
        /// Math here is the nested CHelper.Math, whose Floor calls System.Math.Floor, so "-2.5"
        /// gives -3.
        /// </summary>
        public static int ToInt(string value)
        {
            char decimalSeparator = System.Convert.ToChar(Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator);
            char otherSeparator = decimalSeparator == ',' ? '.' : ',';
            if (value.Count(c => c == decimalSeparator || c == otherSeparator) == 1)
            {
                if (value.IndexOf(otherSeparator) >= 0)
                {
                    value = value.Replace(otherSeparator, decimalSeparator);
                }
                return System.Convert.ToInt32(Math.Floor(System.Convert.ToDouble(value)));
            }
            return System.Convert.ToInt32(Math.Floor(System.Convert.ToDouble(value)));
        }

        /// <summary>
        /// Rules trace used for the level checks and for ForceTrace's workflow log entry.
        /// </summary>
        private static Tracer HelperTrace
        {
            get
            {
                return TraceManager.GetTrace(PrireNorTraces.Rules);
            }
        }

        /// <summary>
        /// Traces are on unless the EnableTraces app setting is "0" or "false" in any casing; a
        /// missing setting means enabled.
        /// </summary>
        public static bool isTraceEnabled()
        {
            bool enabled = true;
            string setting = System.Configuration.ConfigurationSettings.AppSettings["EnableTraces"];
            if (setting != null)
            {
                enabled = !setting.Equals("0", StringComparison.InvariantCultureIgnoreCase) && !setting.Equals("false", StringComparison.InvariantCultureIgnoreCase);
            }
            return enabled;
        }

        /// <summary>
        /// The ControlEvent is created and disposed at once, so the diagnostic event is emitted
        /// whatever the trace settings. The file name then has characters outside the regex's
        /// allowed set replaced with underscores. The text is written only when traces are enabled
        /// and the Rules trace allows Info. Any error is swallowed, so tracing never breaks a rule.
        /// </summary>
        public static void trace(string sFileName, string sText)
        {
            using (new ControlEvent("Trace")["Category", sFileName]["TraceData", sText])
            {
            }
            try
            {
                if (isTraceEnabled() && HelperTrace.IsLevelEnabled(TraceLevel.Info))
                {
                    sFileName = Regex.Replace(sFileName, "[^\\w\\.@-\\\\]", "_", RegexOptions.None);
                    ExecuteTrace(sFileName, sText);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Writes the text regardless of EnableTraces or trace level, and also to the Rules trace
        /// unless RemoveRuleTracesFromWFLog is "1". The file name is not sanitised as it is in
        /// trace.
        /// </summary>
        public static void ForceTrace(string sFileName, string sText)
        {
            using (new ControlEvent("ForceTrace")["Category", sFileName]["TraceData", sText])
            {
            }
            try
            {
                if (CSettingsFactory.Settings["RemoveRuleTracesFromWFLog"] != "1")
                {
                    HelperTrace.TraceInformation(sText);
                }
                ExecuteTrace(sFileName, sText);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Wraps the text in square brackets before handing it to the shared strategy.
        /// </summary>
        private static void ExecuteTrace(string sFileName, string sText)
        {
            _traceStrategy.Trace(sFileName, "[" + sText + "]");
        }

        /// <summary>
        /// Turns a rule's JScript error object into an exception for the caller. When Error tracing
        /// is on and the message lacks the validation prefix, a log file gets the error number, the
        /// failing line and its text when known, the message, the rule source and the exception
        /// details. A JScriptRuleException with the line is returned when the description lacks the
        /// validation marker or starts with it (IndexOf below 1); otherwise the plain JScript
        /// exception.
        /// </summary>
        public static Exception logError(string sRule, ErrorObject err)
        {
            if (HelperTrace.IsLevelEnabled(TraceLevel.Error))
            {
                string errorNumber = string.Empty;
                string errorMessage = err.message.ToString();
                if (!errorMessage.StartsWith(CValidationException.ValidationExceptionMessage))
                {
                    Exception exception = UtilServer.ConvertJScriptException(Throw.JScriptThrow(err));
                    PrintError printError = new PrintError();
                    string logText = string.Empty;
                    int exactLine = 0;
                    string lineCode = null;
                    // The line text is split on newlines and the entry at Line - 1 is taken; when
                    // the error is not a JScriptException or the line is out of range, lineCode
                    // stays null and the line parts are left out of the log.
                    try
                    {
                        JScriptException scriptException = (JScriptException)Throw.JScriptThrow(err);
                        exactLine = scriptException.Line;
                        lineCode = scriptException.LineText.ToString().Split('\n')
                            .Select((s, i) => new { i, s })
                            .Where(t => t.i == exactLine - 1)
                            .Select(t => t.s)
                            .First();
                    }
                    catch
                    {
                    }
                    try
                    {
                        // Falls back to the raw JScript error number when PrintError yields no
                        // text.
                        errorNumber = printError.getMessageError(exception, false);
                        if (errorNumber.Length == 0)
                        {
                            errorNumber = err.number.ToString();
                        }
                        logText = logText + "Error Number: " + errorNumber + "\r\n";
                        if (lineCode != null)
                        {
                            logText = logText + "Line: " + exactLine + "\r\n";
                            logText = logText + "Line Code: " + lineCode + "\r\n";
                        }
                        logText = logText + "Error Message:\r\n" + errorMessage + "\r\n";
                        logText = logText + "Rule:\r\n" + sRule + "\r\n\r\n";
                        logText += UtilServer.ExtractException(exception);
                        // Built from the application name and the current time parts with no
                        // padding, so hour 9 and minute 5 appear as "95"; the write is skipped
                        // when the failing line is a RaiseErrorIntermediateEvent call.
                        string fileName = string.Concat(new object[] { UtilServer.GetApplicationName(), DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second, DateTime.Now.Millisecond, ".Error.log" });
                        if (lineCode == null || !lineCode.Contains(FunctionRaiseErrorIntermediateEvent))
                        {
                            _traceStrategy.Trace(fileName, logText);
                        }
                        int? validationIndex = err == null ? (int?)null : err.description?.ToString().IndexOf(CValidationException.ValidationExceptionMessage);
                        if (validationIndex.HasValue && validationIndex.Value < 1)
                        {
                            return new JScriptRuleException(exactLine, lineCode, string.Format("Error found in line {0}: '{1}'", exactLine, lineCode), exception);
                        }
                    }
                    catch
                    {
                    }
                }
            }
            return Throw.JScriptThrow(err);
        }

        /// <summary>
        /// Writes the exception details to a file named from the application name, the strategy's
        /// suffix and ".Error", only when Error tracing is on; failures are swallowed.
        /// </summary>
        public static void logError(Exception ex)
        {
            if (HelperTrace.IsLevelEnabled(TraceLevel.Error))
            {
                try
                {
                    string fileName = UtilServer.GetApplicationName() + _traceStrategy.GetNameSuffix("_") + ".Error";
                    string text = UtilServer.ExtractException(ex);
                    _traceStrategy.Trace(fileName, text);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Build number reported by PrirenorInfoUtil.
        /// </summary>
        public static int getDataBaseBuild()
        {
            return PrirenorInfoUtil.GetDataBaseBuild();
        }

        /// <summary>
        /// Same lookup and DSNDB refusal as getParameterValue.
        /// </summary>
        public static string getKey(string sKey)
        {
            string validationMessage;
            if (IsParamInvalid(sKey, out validationMessage))
            {
                return validationMessage;
            }
            return CSettingsFactory.Settings[sKey];
        }

        /// <summary>
        /// Both validation methods prefix the message with ValidationExceptionMessage, which
        /// logError recognises to skip error logging; the last constructor argument is false here
        /// and true in ThrowValidationAlert.
        /// </summary>
        public static void ThrowValidationError(string sMessage)
        {
            throw new CValidationException(BaseApplicationException.ENumberError.VALIDATION_ERROR, CValidationException.ValidationExceptionMessage + sMessage, false);
        }

        public static void ThrowValidationAlert(string sMessage)
        {
            throw new CValidationException(BaseApplicationException.ENumberError.VALIDATION_ERROR, CValidationException.ValidationExceptionMessage + sMessage, true);
        }

        public static bool BAIsInvalidEmail(string emaildata)
        {
            return !Regex.IsMatch(emaildata, "^(?(\")(\".+?\"@)|(([0-9a-zA-Z]((\\.(?!\\.))|[-!#\\$%&'\\*\\+/=\\?\\^`\\{\\}\\|~\\w])*)(?<=[0-9a-zA-Z])@))(?(\\[)(\\[(\\d{1,3}\\.){3}\\d{1,3}\\])|(([0-9a-zA-Z][-\\w]*[0-9a-zA-Z]\\.)+[a-zA-Z]{2,6}))$");
        }

        /// <summary>
        /// Null or empty text is returned unchanged. When PreventStringFilterInjection is on, text
        /// that parses as a filter fragment is refused with a validation error; otherwise quotes
        /// and backslashes get a backslash in front, so it's becomes it\'s.
        /// </summary>
        public static string BAEscapeString(string expression)
        {
            if (string.IsNullOrEmpty(expression))
            {
                return expression;
            }
            if (bPreventStringFilterInjection && VerifyFilterInjection(expression))
            {
                ThrowValidationError("Invalid characters found in escaped string");
            }
            return BAEscapeStringInternal(expression, '\\');
        }

        /// <summary>
        /// Puts the escape character before every single quote, double quote and escape character.
        /// A backslash must be written in its escaped regex form in the pattern; any other escape
        /// character is placed in the pattern as is.
        /// </summary>
        private static string BAEscapeStringInternal(string expression, char escapeChar = '\\')
        {
            char singleQuote = '\'';
            char doubleQuote = '"';
            string escapePattern = escapeChar == '\\' ? "\\\\" : new string(new char[] { escapeChar });
            return Regex.Replace(expression, "(" + singleQuote.ToString() + "|" + doubleQuote.ToString() + "|" + escapePattern + ")", match => escapeChar.ToString() + match.Value, RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// Adds a named parameter to the dictionary kept in the operation cache under
        /// XPATH_PARAMETER_STACK, creating the dictionary when absent; Dictionary.Add throws when
        /// the same name is added twice while the entry remains.
        /// </summary>
        public static void BAAddXpathParameter(string parameter, object value)
        {
            Dictionary<string, object> parameters = (Dictionary<string, object>)((CCacheManagerBase)CCacheManager.OperationCache).GetData("XPATH_PARAMETER_STACK", "*");
            if (parameters == null)
            {
                parameters = new Dictionary<string, object>();
            }
            parameters.Add(parameter, value);
            CCacheManager.OperationCache.Add("XPATH_PARAMETER_STACK", "*", parameters);
        }

        /// <summary>
        /// Parses the value three times, after a single quote, a double quote and nothing, so a
        /// value that closes a quoted literal is checked where it would land.
        /// </summary>
        public static bool VerifyFilterInjection(string value)
        {
            return VerifyFilterInjection(value, "'") || VerifyFilterInjection(value, "\"") || VerifyFilterInjection(value, "");
        }

        /// <summary>
        /// A parse is flagged when it contains both an And or Or operator and some other binary
        /// operator; either kind alone passes.
        /// </summary>
        private static bool VerifyFilterInjection(string value, string quotePrefix)
        {
            ExpressionParser parser = new ExpressionParser();
            parser.ParseExpression(quotePrefix + value, true);
            Element logicalOperator = parser.FindElement(x => x is AndOperator || x is OrOperator);
            Element comparisonOperator = parser.FindElement(x => x is BinaryOperator && !(x is AndOperator) && !(x is OrOperator));
            if (logicalOperator != null && comparisonOperator != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// DateTime values are turned into text and parsed back before formatting. JScript
        /// DateObject values are converted with BAPropertyUtils, and strings are parsed with the
        /// current culture. Null throws ArgumentNullException; any other type or an unparsable
        /// string throws ArgumentException.
        /// </summary>
        public static string FormatDate(object oDate, string sFormat)
        {
            if (oDate == null)
            {
                throw new ArgumentNullException("oDate", "The date is null");
            }
            if (oDate is DateTime)
            {
                DateTime date = DateTime.Parse(oDate.ToString());
                return date.ToString(sFormat);
            }
            if (oDate is DateObject)
            {
                DateTime date = BAPropertyUtils.DateObject2Net((DateObject)oDate);
                return date.ToString(sFormat);
            }
            DateTime parsedDate;
            if (oDate is string && DateTime.TryParse(oDate.ToString(), out parsedDate))
            {
                return parsedDate.ToString(sFormat);
            }
            throw new ArgumentException("The date is not supported");
        }

        /// <summary>
        /// Only the exact texts "1" and "true" are true; "True" and "0" give false, and a null
        /// argument throws.
        /// </summary>
        public static bool getBoolean(string val)
        {
            if (val.Equals("1") || val.Equals("true"))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns null rather than an empty string for null or empty input.
        /// </summary>
        public static string ToBase64(byte[] data)
        {
            if (data != null && data.Length != 0)
            {
                return System.Convert.ToBase64String(data);
            }
            return null;
        }

        /// <summary>
        /// Opens a timing diagnostic event of the given type; CloseDiagnose closes whichever event
        /// is current.
        /// </summary>
        public static DiagnosticEvent Diagnose(string eventType)
        {
            return new BATime(eventType);
        }

        public static void CloseDiagnose()
        {
            if (DiagnosticEvent.Current != null)
            {
                DiagnosticEvent.Current.Close();
            }
        }

        /// <summary>
        /// Parses with an explicit format through DateTimeManager.
        /// </summary>
        public static DateTime DateTimeParse(string dateString, string dateFormat)
        {
            return DateTimeManager.DateTimeParse(dateString, dateFormat);
        }

        /// <summary>
        /// Organisation-based calendar methods pass the case's organisation and no user preference;
        /// the ForUser variants pass no organisation and the user's preferences instead.
        /// </summary>
        public static DateTime getSolutionDate(ICAPIWorkItem Me, DateTime dtFromDate, int iDuration)
        {
            return new CalendarFacade().SolutionDate(dtFromDate, iDuration, Me.Case.Organization, (CUserPreference)null);
        }

        public static DateTime getSolutionDateForUser(int idUser, DateTime dtFromDate, int iDuration)
        {
            CalendarFacade calendarFacade = new CalendarFacade();
            CUser user = GetUser(idUser);
            return calendarFacade.SolutionDate(dtFromDate, iDuration, (COrganization)null, user.UserPreferences);
        }

        public static DateTime getEstimatedDate(ICAPIWorkItem Me, DateTime dtFromDate, int iDuration)
        {
            return new CalendarFacade().EstimatedDate(dtFromDate, iDuration, Me.Case.Organization, (CUserPreference)null);
        }

        public static DateTime getEstimatedDateForUser(int idUser, DateTime dtFromDate, int iDuration)
        {
            CalendarFacade calendarFacade = new CalendarFacade();
            CUser user = GetUser(idUser);
            return calendarFacade.EstimatedDate(dtFromDate, iDuration, (COrganization)null, user.UserPreferences);
        }

        public static double getEffectiveDuration(ICAPIWorkItem Me, DateTime dtFromDate, DateTime dtToDate)
        {
            return new CalendarFacade().EfectiveDuration(dtFromDate, dtToDate, Me.Case.Organization, (CUserPreference)null);
        }

        public static double getEffectiveDurationForUser(int idUser, DateTime dtFromDate, DateTime dtToDate)
        {
            CalendarFacade calendarFacade = new CalendarFacade();
            CUser user = GetUser(idUser);
            return calendarFacade.EfectiveDuration(dtFromDate, dtToDate, (COrganization)null, user.UserPreferences);
        }

        /// <summary>
        /// Same as getEffectiveDurationForUser, but the user is found by GUID text.
        /// </summary>
        public static double getEffectiveDurationForUserGuid(string guidUser, DateTime dtFromDate, DateTime dtToDate)
        {
            CalendarFacade calendarFacade = new CalendarFacade();
            CUser user = GetUser(guidUser);
            return calendarFacade.EfectiveDuration(dtFromDate, dtToDate, (COrganization)null, user.UserPreferences);
        }

        private static CUser GetUser(int idUser)
        {
            return new CUserManager().getUser(idUser);
        }

        /// <summary>
        /// Guid.Parse throws FormatException when the text is not a GUID.
        /// </summary>
        private static CUser GetUser(string idUser)
        {
            return new CUserManager().getUser(Guid.Parse(idUser));
        }

        /// <summary>
        /// Converts the date into the organisation's time zone, only when EngineRunningInCloud is
        /// true, before asking the calendar; IsWorkingDay does no such conversion.
        /// </summary>
        public static bool IsWorkingMinute(ICAPIWorkItem Me, DateTime dtDate)
        {
            COrganization organization = Me.Case.Organization;
            dtDate = ConvertDateToOrganizationTimeZoneCloud(dtDate, organization);
            return new CalendarFacade().IsWorkingMinute(dtDate, organization);
        }

        /// <summary>
        /// Uses only the user's calendar preferences; the date is not shifted to any time zone.
        /// </summary>
        public static bool IsWorkingMinuteForUser(int idUser, DateTime dtDate)
        {
            CUser user = GetUser(idUser);
            return new CalendarFacade().IsWorkingMinute(dtDate, user.UserPreferences);
        }

        public static bool IsWorkingDay(ICAPIWorkItem Me, DateTime dtDate)
        {
            COrganization organization = Me.Case.Organization;
            return new CalendarFacade().IsWorkingDay(dtDate, organization);
        }

        /// <summary>
        /// Leaves the date unchanged when the organisation has no time zone name.
        /// </summary>
        public static DateTime ConvertDateToOrganizationTimeZone(DateTime dtDate, COrganization organization)
        {
            string timeZoneName = ((COrganizationVO)organization).TimeZoneName;
            if (!string.IsNullOrEmpty(timeZoneName))
            {
                return new CTimeZoneManager(string.Empty, timeZoneName).ServerDateToClientDate(dtDate);
            }
            return dtDate;
        }

        /// <summary>
        /// A day counts only when the user's calendar says so and the user's working-time data for
        /// that date also marks it as a working day.
        /// </summary>
        public static bool IsWorkingDayForUser(int idUser, DateTime dtDate)
        {
            CUser user = GetUser(idUser);
            return new CalendarFacade().IsWorkingDay(dtDate, user.UserPreferences) && ((CTimeDataCollection)COrganizationManager.GetInstance().getWorkingTimeUserDataCollection(idUser))[dtDate].IsWorkingDay;
        }

        /// <summary>
        /// Takes server time from GetCurrentTime and shifts it into the time zone in the user's
        /// preferences.
        /// </summary>
        public static DateTime GetCurrentTimeForUser(int idUser)
        {
            return new CTimeZoneManager(new CUserManager().getUser(idUser).UserPreferences.TimeZoneName, OlsonTimeZone.CurrentTimeZone.Name).ServerDateToUserDate(GetCurrentTime());
        }

        /// <summary>
        /// Treats DateTime.Now as client time in the machine's current Olson zone and converts it
        /// to server time.
        /// </summary>
        public static DateTime GetCurrentTime()
        {
            return new CTimeZoneManager(string.Empty, OlsonTimeZone.CurrentTimeZone.Name).ClientDateToServerDate(DateTime.Now);
        }

        /// <summary>
        /// Inverse of GetCurrentTimeForUser's shift: from the user's zone back to server time.
        /// </summary>
        public static DateTime ConvertUserTimetoServerTime(int idUser, DateTime userTime)
        {
            return new CTimeZoneManager(new CUserManager().getUser(idUser).UserPreferences.TimeZoneName, string.Empty).UserDateToServerDate(userTime);
        }

        /// <summary>
        /// Starts from the user's current local time, adds the duration on the user's calendar,
        /// then converts the result back, so the returned value is on the server clock.
        /// </summary>
        public static DateTime getEstimatedDateFromUserDateTime(int idUser, int iDuration)
        {
            DateTime userTime = GetCurrentTimeForUser(idUser);
            DateTime estimatedDate = getEstimatedDateForUser(idUser, userTime, iDuration);
            return ConvertUserTimetoServerTime(idUser, estimatedDate);
        }

        /// <summary>
        /// Each GUID is parsed on its own so the error names the argument that is not a valid GUID;
        /// the original parse exception is not kept.
        /// </summary>
        public static DateTime getEstimatedDateForTimeSchema(string WorkingTimeSchemaGuid, string HolidaySchemaGuid, DateTime dtFromDate, int iDuration)
        {
            Guid workingTimeSchema;
            try
            {
                workingTimeSchema = new Guid(WorkingTimeSchemaGuid);
            }
            catch
            {
                throw new Exception("Cannot convert WorkingTimeSchemaGuid (" + WorkingTimeSchemaGuid + ") to Guid");
            }
            Guid holidaySchema;
            try
            {
                holidaySchema = new Guid(HolidaySchemaGuid);
            }
            catch
            {
                throw new Exception("Cannot convert HolidaySchemaGuid (" + HolidaySchemaGuid + ") to Guid");
            }
            return new CalendarFacade().EstimatedDate(dtFromDate, iDuration, workingTimeSchema, holidaySchema);
        }

        /// <summary>
        /// Returns the date unchanged unless the EngineRunningInCloud setting is true.
        /// </summary>
        private static DateTime ConvertDateToOrganizationTimeZoneCloud(DateTime dtDate, COrganization organization)
        {
            if (ServiceLocator.GlobalLazyComponentForLegacyCode<ISettingsValueService>.Service.GetValidValue<bool>("EngineRunningInCloud", false))
            {
                return ConvertDateToOrganizationTimeZone(dtDate, organization);
            }
            return dtDate;
        }

        /// <summary>
        /// The throw sits in finally, so the method always ends with CCompensationException even if
        /// tracing failed; trace itself swallows its errors.
        /// </summary>
        public static void RaiseCancelEndEvent(string namedCancelEvent)
        {
            try
            {
                trace("RaiseCancelEndEvent", namedCancelEvent);
            }
            finally
            {
                throw new CCompensationException();
            }
        }

        /// <summary>
        /// Same as RaiseCancelEndEvent apart from the trace file name.
        /// </summary>
        public static void RaiseCancelIntermediateEvent(string namedCancelEvent)
        {
            try
            {
                trace("RaiseCancelIntermediateEvent", namedCancelEvent);
            }
            finally
            {
                throw new CCompensationException();
            }
        }

        /// <summary>
        /// Always ends with CSubProcessException after tracing the event name.
        /// </summary>
        public static void RaiseErrorEndEvent(string namedErrorEvent)
        {
            try
            {
                trace("RaiseErrorEndEvent", namedErrorEvent);
            }
            finally
            {
                throw new CSubProcessException();
            }
        }

        /// <summary>
        /// Always throws CSubProcessException; logError skips the error file for rule lines that
        /// call this method.
        /// </summary>
        public static void RaiseErrorIntermediateEvent(string namedErrorEvent)
        {
            try
            {
                trace("RaiseErrorIntermediateEvent", namedErrorEvent);
            }
            finally
            {
                throw new CSubProcessException();
            }
        }

        /// <summary>
        /// Normalises a single value or collection into a PrirenorArrayList through
        /// BAPropertyUtils.
        /// </summary>
        public static PrirenorArrayList GetValueAsCollection(object oValue)
        {
            return BAPropertyUtils.getValueAsCollection(oValue);
        }

        /// <summary>
        /// Builds a text key per entity from each grouping column as "column=value;", using the id
        /// when the value is an entity. Example: columns status and owner holding "Open" and owner
        /// id 7 give "status=Open;owner=7;". Entities with equal keys share one group; each group
        /// keeps the column values of its first entity and its members as a collection.
        /// </summary>
        public static PrireNorGroupedCollection GroupElements(PrirenorArrayList collection, string[] columnsToGroup)
        {
            PrireNorGroupedCollection groupedCollection = new PrireNorGroupedCollection();
            Dictionary<string, Dictionary<string, object>> groupValues = new Dictionary<string, Dictionary<string, object>>();
            Dictionary<string, ArrayList> groups = new Dictionary<string, ArrayList>();
            foreach (BaseEntity entity in (ArrayList)collection)
            {
                Dictionary<string, object> values = new Dictionary<string, object>();
                string groupKey = "";
                ArrayList group;
                foreach (string column in columnsToGroup)
                {
                    object value = entity.getXPath(column);
                    if (value is IBaseEntity)
                    {
                        value = (value as IBaseEntity).getId();
                    }
                    groupKey = string.Concat(new object[] { groupKey, column, "=", value, ";" });
                    values.Add(column, value);
                }
                groups.TryGetValue(groupKey, out group);
                if (group == null)
                {
                    group = new ArrayList();
                    groups.Add(groupKey, group);
                    groupValues.Add(groupKey, values);
                }
                group.Add(entity);
            }
            foreach (string groupKey in groups.Keys)
            {
                PrireNorGroupingElement groupingElement = new PrireNorGroupingElement();
                groupingElement.GroupedBy = groupValues[groupKey];
                groupingElement.Elements = GetValueAsCollection(groups[groupKey]);
                groupedCollection.Add(groupingElement);
            }
            return groupedCollection;
        }

        /// <summary>
        /// XSD and XSL lookups by entity and name through CInterfacesManager, as text or as an
        /// XmlDocument.
        /// </summary>
        public static string getXSD(string entityName, string xsdName)
        {
            return new CInterfacesManager().getXSD(entityName, xsdName);
        }

        public static XmlDocument getXSDasXmlDoc(string entityName, string xsdName)
        {
            return new CInterfacesManager().getXSDasXmlDoc(entityName, xsdName);
        }

        public static string getXSL(string entityName, string xslName)
        {
            return new CInterfacesManager().getXSL(entityName, xslName);
        }

        public static XmlDocument getXSLasXmlDoc(string entityName, string xslName)
        {
            return new CInterfacesManager().getXSLasXmlDoc(entityName, xslName);
        }

        /// <summary>
        /// Keeps the caller's UI culture and puts it back after the creation call.
        /// </summary>
        public static string NewCase(string sXML)
        {
            CultureInfo currentUICulture = Thread.CurrentThread.CurrentUICulture;
            string result = System.Convert.ToString(InvokeInternalSOAMethod("createProcesses", new Type[] { typeof(string), typeof(bool) }, new object[] { sXML, true }));
            Thread.CurrentThread.CurrentUICulture = currentUICulture;
            return result;
        }

        /// <summary>
        /// Sends the XML to CWorkflowXmlWrapper.setEvents with false as the second argument.
        /// </summary>
        public static string setEvent(string sXML)
        {
            return System.Convert.ToString(InvokeInternalSOAMethod("setEvents", new Type[] { typeof(string), typeof(bool) }, new object[] { sXML, false }));
        }

        /// <summary>
        /// Finds the public CWorkflowXmlWrapper method with the given name and parameter types by
        /// reflection and invokes it on a new instance. The SII entry exists in the operation cache
        /// only during the call. A process state with an error code, alone or in a collection,
        /// throws UtilException with that error's message; otherwise the response is turned into
        /// XML. Other response types return null.
        /// </summary>
        private static object InvokeInternalSOAMethod(string methodName, Type[] paramTypes, object[] parameters)
        {
            object result = null;
            object response = null;
            MethodInfo method = typeof(CWorkflowXmlWrapper).GetMethod(methodName, paramTypes);
            try
            {
                CultureInfo currentUICulture = Thread.CurrentThread.CurrentUICulture;
                CCacheManager.OperationCache.Add("SII", "SII", "1");
                response = method.Invoke(new CWorkflowXmlWrapper(), parameters);
                if (Thread.CurrentThread.CurrentUICulture != currentUICulture)
                {
                    Thread.CurrentThread.CurrentUICulture = currentUICulture;
                }
            }
            finally
            {
                ((CCacheManagerBase)CCacheManager.OperationCache).Remove("SII", "SII");
            }
            if (response is CProcessStateCollection)
            {
                foreach (CProcessStateVO processState in ((CProcessStateCollection)response).Items)
                {
                    if (!string.IsNullOrEmpty(((CProcessVO)processState).Error.ErrorCode))
                    {
                        throw new UtilException(BaseApplicationException.ENumberError.SOAMethodError, ((CProcessVO)processState).Error.ErrorMessage);
                    }
                }
                result = CXmlAssembler.CProcessStateCollectionToXml((CProcessStateCollection)response);
            }
            else if (response is CProcessStateVO)
            {
                CProcessStateVO processState = (CProcessStateVO)response;
                if (!string.IsNullOrEmpty(((CProcessVO)processState).Error.ErrorCode))
                {
                    throw new UtilException(BaseApplicationException.ENumberError.SOAMethodError, ((CProcessVO)processState).Error.ErrorMessage);
                }
                result = CXmlAssembler.CProcessStateVOToXML(processState);
            }
            return result;
        }

        /// <summary>
        /// Parses the request ignoring DTDs and entities, runs CQueryXmlWrapper.QueryCases and
        /// serialises the returned document to a string.
        /// </summary>
        public static string QueryCasesAsString(string sXML)
        {
            XmlDocument document = SecureXMLUtil.GetXmlDocumentIgnoringTDTAndEntitiesFrom(sXML);
            object response = InvokeQuerySOAMethod("QueryCases", new Type[] { typeof(XmlDocument) }, new object[] { document });
            using (StringWriter stringWriter = new StringWriter())
            {
                using (XmlWriter xmlWriter = XmlWriter.Create(stringWriter))
                {
                    ((XmlDocument)response).WriteTo(xmlWriter);
                    xmlWriter.Flush();
                    return stringWriter.GetStringBuilder().ToString();
                }
            }
        }

        /// <summary>
        /// Same flow as QueryCasesAsString, calling QueryEntities.
        /// </summary>
        public static string QueryEntitiesAsString(string sXML)
        {
            XmlDocument document = SecureXMLUtil.GetXmlDocumentIgnoringTDTAndEntitiesFrom(sXML);
            object response = InvokeQuerySOAMethod("QueryEntities", new Type[] { typeof(XmlDocument) }, new object[] { document });
            using (StringWriter stringWriter = new StringWriter())
            {
                using (XmlWriter xmlWriter = XmlWriter.Create(stringWriter))
                {
                    ((XmlDocument)response).WriteTo(xmlWriter);
                    xmlWriter.Flush();
                    return stringWriter.GetStringBuilder().ToString();
                }
            }
        }

        /// <summary>
        /// Same reflection and SII pattern as InvokeInternalSOAMethod, but returns the raw response
        /// without inspecting it.
        /// </summary>
        private static object InvokeQuerySOAMethod(string methodName, Type[] paramTypes, object[] parameters)
        {
            object result = null;
            MethodInfo method = typeof(CQueryXmlWrapper).GetMethod(methodName, paramTypes);
            try
            {
                CCacheManager.OperationCache.Add("SII", "SII", "1");
                result = method.Invoke(new CQueryXmlWrapper(), parameters);
            }
            finally
            {
                ((CCacheManagerBase)CCacheManager.OperationCache).Remove("SII", "SII");
            }
            return result;
        }

        /// <summary>
        /// With BATestParam 1, records the case id in the global cache under TST (id 0 is not
        /// recorded) and returns true. With any other value, returns whether the case was recorded
        /// earlier. Example: RegisterTest(5, 1) then RegisterTest(5, 0) gives true; RegisterTest(6,
        /// 0) alone gives false.
        /// </summary>
        public static bool RegisterTest(int idCase, int BATestParam)
        {
            if (BATestParam == 1)
            {
                if (((CCacheManagerBase)CCacheManager.GlobalCache).GetData("TST", idCase.ToString()) == null && idCase != 0)
                {
                    CCacheManager.GlobalCache.Add("TST", idCase.ToString(), idCase);
                }
                return true;
            }
            if (((CCacheManagerBase)CCacheManager.GlobalCache).GetData("TST", idCase.ToString()) != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Ignores every argument and returns the default text.
        /// </summary>
        public static string GetStringMetadata(eMetadataType mdType, string fieldname, int idField, string sDefaultValue)
        {
            return sDefaultValue;
        }

        [Obsolete]
        public static string GetStringMetadata(eMetadataType mdType, string fieldname, int idField, string sDefaultValue, string culture)
        {
            return ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(mdType, fieldname, (long)idField, sDefaultValue);
        }

        [Obsolete]
        public static string GetStringEntity(int idAttrib, object idField, string sDefaultValue)
        {
            return ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringEntity(idAttrib, idField, sDefaultValue);
        }

        /// <summary>
        /// A catalog result equal to the name itself is treated as not found, and the default text
        /// is returned instead; this overload uses the current UI culture.
        /// </summary>
        public static string GetStringExtended(string sName, string sDefaultValue)
        {
            string resource = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetResource(Thread.CurrentThread.CurrentUICulture.Name, sName);
            if (resource.Equals(sName))
            {
                resource = sDefaultValue;
            }
            return resource;
        }

        /// <summary>
        /// Same fallback rule as above, for an explicit culture name.
        /// </summary>
        public static string GetStringExtended(string sName, string sDefaultValue, string sCulture)
        {
            string resource = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetResource(sCulture, sName);
            if (resource.Equals(sName))
            {
                resource = sDefaultValue;
            }
            return resource;
        }

        /// <summary>
        /// The credential is taken from the current HTTP request through HttpContext.Current.
        /// </summary>
        public static bool CurrentUserIsInRole(string role)
        {
            return ServiceLocator.GlobalLazyComponentForLegacyCode<IAuthenticationService>.Service.GetCurrentCredential(HttpContext.Current).IsInRole(role);
        }

        /// <summary>
        /// Text that parses as an int is treated as a role id, anything else as a role name;
        /// disabled users are not filtered out in either case. Example: 15 and "15" both select
        /// role id 15.
        /// </summary>
        public static ArrayList getUsersForRole(object role)
        {
            ArrayList users;
            int idRole;
            string roleText = role.ToString();
            if (int.TryParse(roleText, out idRole))
            {
                users = getUsersForRole(idRole, false);
            }
            else
            {
                users = getUsersForRole(roleText, false);
            }
            return users;
        }

        /// <summary>
        /// Name-based lookups go through DataServiceFacade; id-based ones query the tables directly
        /// below.
        /// </summary>
        public static ArrayList getUsersForRole(string roleName, bool filerDisabled)
        {
            return DataServiceFacade.GetUsersForRole(roleName, filerDisabled);
        }

        /// <summary>
        /// The role id is passed as a query parameter. With filerDisabled the query joins WFUSER
        /// and keeps only enabled users; otherwise it reads USERROLE alone.
        /// </summary>
        public static ArrayList getUsersForRole(int idRole, bool filerDisabled)
        {
            ArrayList users = new ArrayList();
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
            {
                string query = string.Empty;
                if (filerDisabled)
                {
                    query = "SELECT WFUSER.idUser FROM USERROLE INNER JOIN WFUSER ON USERROLE.idUser = WFUSER.idUser WHERE WFUSER.enabled = 1 AND USERROLE.idRole = @idRole";
                }
                else
                {
                    query = "SELECT idUser FROM USERROLE WHERE idRole = @idRole";
                }
                dataProvider.AddParameter("@idRole", EDataType.Int, 0, idRole);
                foreach (DataRow row in dataProvider.RunQuery(query, "USERS").Tables[0].Rows)
                {
                    users.Add(System.Convert.ToInt32(row["idUser"]));
                }
            }
            return users;
        }

        /// <summary>
        /// Same id-or-name dispatch as getUsersForRole, for positions.
        /// </summary>
        public static ArrayList getUsersForPosition(object position)
        {
            ArrayList users;
            int idPosition;
            string positionText = position.ToString();
            if (int.TryParse(positionText, out idPosition))
            {
                users = getUsersForPosition(idPosition, false);
            }
            else
            {
                users = getUsersForPosition(positionText, false);
            }
            return users;
        }

        public static ArrayList getUsersForPosition(string positionName, bool filerDisabled)
        {
            return DataServiceFacade.GetUsersForPosition(positionName, filerDisabled);
        }

        /// <summary>
        /// Same query pattern as the role version, over USERPOSITION.
        /// </summary>
        public static ArrayList getUsersForPosition(int idPosition, bool filerDisabled)
        {
            ArrayList users = new ArrayList();
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
            {
                string query = string.Empty;
                if (filerDisabled)
                {
                    query = "SELECT WFUSER.idUser FROM USERPOSITION INNER JOIN WFUSER ON USERPOSITION.idUser = WFUSER.idUser WHERE WFUSER.enabled = 1 AND USERPOSITION.idPosition = @idPosition";
                }
                else
                {
                    query = "SELECT idUser FROM USERPOSITION WHERE idPosition = @idPosition";
                }
                dataProvider.AddParameter("@idPosition", EDataType.Int, 0, idPosition);
                foreach (DataRow row in dataProvider.RunQuery(query, "USERS").Tables[0].Rows)
                {
                    users.Add(System.Convert.ToInt32(row["idUser"]));
                }
            }
            return users;
        }

        public static ArrayList getUsersForPosition(ICAPIWorkItem me, string positionName)
        {
            return getUsersForPosition(me, positionName, false);
        }

        /// <summary>
        /// Restricts the position lookup to the organisation of the work item's case; the work item
        /// must be a CAPIWorkItem for the casts to succeed.
        /// </summary>
        public static ArrayList getUsersForPosition(ICAPIWorkItem me, string positionName, bool filerDisabled)
        {
            return DataServiceFacade.GetUsersForPosition(((COrganizationVO)((CAPICase)((CAPIWorkItemBase)(CAPIWorkItem)me).Case).Organization).Id, positionName, filerDisabled);
        }

        /// <summary>
        /// Same id-or-name dispatch, for skills.
        /// </summary>
        public static ArrayList getUsersForSkill(object skill)
        {
            ArrayList users;
            int idSkill;
            string skillText = skill.ToString();
            if (int.TryParse(skillText, out idSkill))
            {
                users = getUsersForSkill(idSkill, false);
            }
            else
            {
                users = getUsersForSkill(skillText, false);
            }
            return users;
        }

        public static ArrayList getUsersForSkill(string skillName, bool filerDisabled)
        {
            return DataServiceFacade.GetUsersForSkill(skillName, filerDisabled);
        }

        /// <summary>
        /// Same query pattern as the role version, over USERSKILL.
        /// </summary>
        public static ArrayList getUsersForSkill(int idSkill, bool filerDisabled)
        {
            ArrayList users = new ArrayList();
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
            {
                string query = string.Empty;
                if (filerDisabled)
                {
                    query = "SELECT WFUSER.idUser FROM USERSKILL INNER JOIN WFUSER ON USERSKILL.idUser = WFUSER.idUser WHERE WFUSER.enabled = 1 AND USERSKILL.idSkill = @idSkill";
                }
                else
                {
                    query = "SELECT idUser FROM USERSKILL WHERE idSkill = @idSkill";
                }
                dataProvider.AddParameter("@idSkill", EDataType.Int, 0, idSkill);
                foreach (DataRow row in dataProvider.RunQuery(query, "USERS").Tables[0].Rows)
                {
                    users.Add(System.Convert.ToInt32(row["idUser"]));
                }
            }
            return users;
        }

        /// <summary>
        /// Reads and decrypts the stored password. When it carries an encryption prefix, the given
        /// password is encrypted with the same type before comparing; otherwise both are compared
        /// as plain text. A user without a USERAUTH row is never authenticated.
        /// </summary>
        public static bool AuthenticateUser(int idUser, string password)
        {
            bool authenticated = false;
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
            {
                string query = "SELECT password FROM USERAUTH WHERE idUser = @idUser";
                dataProvider.AddParameter("@idUser", EDataType.Int, 0, idUser);
                DataTable table = dataProvider.RunQuery(query, "USERAUTH").Tables[0];
                if (table.Rows.Count > 0)
                {
                    string storedPassword = Encryption.DecryptString(table.Rows[0]["password"].ToString());
                    ECryptType cryptType = Encryption.GetEncryptionPrefix(storedPassword);
                    string givenPassword = cryptType != ECryptType.NONE ? Encryption.EncryptString(password, cryptType) : password;
                    if (storedPassword == givenPassword)
                    {
                        authenticated = true;
                    }
                }
            }
            return authenticated;
        }

        /// <summary>
        /// Returns the id that CAssignationCount reports as least assigned among the candidates.
        /// With a work item, the list is first narrowed by GetBestCandidates to the users with the
        /// highest assignation count on this case. Null entries are skipped; a null list returns 0.
        /// </summary>
        public static int LoadAssig(ArrayList alAssignees, CAPIWorkItem Me = null)
        {
            CAssignationCount assignationCount = new CAssignationCount();
            if (Me != null)
            {
                alAssignees = GetBestCandidates(alAssignees, Me);
            }
            if (alAssignees == null)
            {
                return 0;
            }
            List<int> assigneeIds = new List<int>();
            foreach (object assignee in alAssignees)
            {
                if (!UtilCommons.IsNull(assignee))
                {
                    int idAssignee = System.Convert.ToInt32(assignee);
                    assigneeIds.Add(idAssignee);
                }
            }
            return assignationCount.GetLessAssignedUserId(assigneeIds);
        }

        /// <summary>
        /// Round robin in list order: returns the first id greater than the task's last assignee,
        /// or the first id when none is greater, and stores it as the new last assignee. Example:
        /// list 5, 8, 12 with last 8 gives 12; with last 12 it wraps to 5. Null entries are
        /// skipped; an empty list returns 0 and stores nothing.
        /// </summary>
        public static int SecuentialAssig(ArrayList alAssignees, CAPIWorkItem Me)
        {
            CAssignationManagerDA assignationManager = new CAssignationManagerDA();
            int idAssignee = 0;
            int idFirstAssignee = 0;
            int idLastAssignee = assignationManager.getTaskLastAssignee(((CAPIWorkItemBase)Me).Task.Id);
            if (alAssignees != null)
            {
                foreach (object assignee in alAssignees)
                {
                    if (assignee != null)
                    {
                        idAssignee = System.Convert.ToInt32(assignee);
                        if (idFirstAssignee == 0)
                        {
                            idFirstAssignee = idAssignee;
                        }
                        if (idAssignee > idLastAssignee)
                        {
                            break;
                        }
                    }
                }
            }
            if (idAssignee > 0)
            {
                if (idAssignee <= idLastAssignee)
                {
                    idAssignee = idFirstAssignee;
                }
                assignationManager.setTaskLastAssignee(((CAPIWorkItemBase)Me).Task.Id, idAssignee);
            }
            return idAssignee;
        }

        /// <summary>
        /// Counts each candidate's assignations on this case through CLogger and keeps every
        /// candidate whose count equals the highest. Example: counts 2, 5, 5 keep the last two.
        /// </summary>
        private static ArrayList GetBestCandidates(ArrayList alPossibleAssigneesIds, CAPIWorkItem Me)
        {
            int count = 0;
            int assignations = 0;
            int maxAssignations = 0;
            int[,] candidates;
            ArrayList bestCandidates = new ArrayList();
            candidates = new int[alPossibleAssigneesIds.Count, 2];
            foreach (object assignee in alPossibleAssigneesIds)
            {
                assignations = CLogger.getProcessAssignationCount(System.Convert.ToInt32(assignee), ((CAPIWorkItemBase)Me).Case.Id);
                candidates[count, 0] = System.Convert.ToInt32(assignee);
                candidates[count, 1] = assignations;
                if (assignations >= maxAssignations)
                {
                    maxAssignations = assignations;
                }
                count++;
            }
            for (int index = 0; index < count; index++)
            {
                if (candidates[index, 1] == maxAssignations)
                {
                    bestCandidates.Add(candidates[index, 0]);
                }
            }
            return bestCandidates;
        }

        /// <summary>
        /// With an id, loads the WFUSER record and removes that user's entries from the global and
        /// operation caches. This includes keys built from domain and user name, and from the
        /// user's GUID when it is not empty. It also clears the delegation cache for users
        /// delegated by that user. Without an id, removes the user-related regions with the key
        /// "*".
        /// </summary>
        public static void CleanUserCache(int? idUser = null)
        {
            if (idUser.HasValue)
            {
                CEntity user = CEntityManager.GetEntity("WFUSER").GetEntityList("idUser", idUser.Value, "", "")[0];
                int idEntity = user.Id;
                string domain = ((object)user.GetAttribValue("domain")).ToString();
                string userName = ((object)user.GetAttribValue("userName")).ToString();
                Guid userGuid = user.GUID;
                UserDelegationManager delegationManager = new UserDelegationManager();
                List<int> delegatedUsers = delegationManager.GetUsersDelegatedByUser(idUser.Value, 0);
                delegationManager.ClearCache(idUser.Value, delegatedUsers);
                ((CCacheManagerBase)CCacheManager.GlobalCache).Remove("ET", idEntity.ToString());
                ((CCacheManagerBase)CCacheManager.GlobalCache).Remove("EIR", string.Format("{0}-{1}", idEntity, idUser.Value));
                ((CCacheManagerBase)CCacheManager.GlobalCache).Remove("EI", string.Format("{0}-{1}", idEntity, idUser.Value));
                ((CCacheManagerBase)CCacheManager.GlobalCache).Remove("UAUTH", string.Format("{0}", idUser.Value));
                ((CCacheManagerBase)CCacheManager.GlobalCache).Remove("USR", string.Format("{0}", idUser.Value));
                ((CCacheManagerBase)CCacheManager.GlobalCache).Remove("UNI", ((object)user.GetAttribValue("contactEmail")).ToString() ?? "");
                ((CCacheManagerBase)CCacheManager.OperationCache).Remove("EI", string.Format("{0}-{1}", idEntity, idUser.Value));
                ((CCacheManagerBase)CCacheManager.GlobalCache).Remove("CAT", "*");
                ((CCacheManagerBase)CCacheManager.GlobalCache).Remove("APP", "*");
                ((CCacheManagerBase)CCacheManager.GlobalCache).Remove("APPAUTH", "*");
                ((CCacheManagerBase)CCacheManager.GlobalCache).Remove("WFCLSAUTH", string.Format("{0}", idUser.Value));
                ((CCacheManagerBase)CCacheManager.GlobalCache).Remove("WFCLSAUTH_AsyncWI", string.Format("{0}", idUser.Value));
                string authorizedItemsKey = string.Format("{0}-{1}", "AuthorizedItemsVSubProc", idUser.Value);
                ((CCacheManagerBase)CCacheManager.GlobalCache).Remove("AuthorizedItemsVSubProc", authorizedItemsKey);
                CCacheManager.GlobalCache.Add("USGRP", "ALL", "1");
                ((CCacheManagerBase)CCacheManager.GlobalCache).Remove("USGRPDT", "*");
                ((CCacheManagerBase)CCacheManager.GlobalCache).Remove("USRMGR", "DOMAINS");
                ((CCacheManagerBase)CCacheManager.GlobalCache).Remove("USRMGR", "ALLDOMAINS");
                ((CCacheManagerBase)CCacheManager.GlobalCache).Remove("ALLDOM", "DOMAINS");
                ((CCacheManagerBase)CCacheManager.GlobalCache).Remove("UAUTH", "*");
                WFUserFactsCache.Remove();
                // Keyed by user id and the current UI culture, so entries for other cultures are
                // not removed here.
                string cultureKey = string.Format("{0}_{1}", idUser, Thread.CurrentThread.CurrentUICulture.Name);
                ((CCacheManagerBase)CCacheManager.GlobalCache).Remove("QFU", cultureKey);
                ((CCacheManagerBase)CCacheManager.GlobalCache).Remove("QFUN", cultureKey);
                ((CCacheManagerBase)CCacheManager.GlobalCache).Remove("UAUTHUserCredential", (domain + "\\" + userName).ToUpper());
                ((CCacheManagerBase)CCacheManager.GlobalCache).Remove("UAUTHCurrencyCulture", (domain + "\\" + userName).ToUpper());
                ((CCacheManagerBase)CCacheManager.GlobalCache).Remove("UAUTHCurrentUICulture", (domain + "\\" + userName).ToUpper());
                ((CCacheManagerBase)CCacheManager.GlobalCache).Remove("UAUTHPrirenorConfig", (domain + "\\" + userName).ToUpper());
                // GUID-based keys exist only for users with a GUID, so an empty GUID skips them.
                if (userGuid != Guid.Empty)
                {
                    string guidKey = string.Format("_GuidUser_{0}", userGuid).ToUpper();
                    ((CCacheManagerBase)CCacheManager.GlobalCache).Remove("UAUTHUserCredential", guidKey);
                    ((CCacheManagerBase)CCacheManager.GlobalCache).Remove("UAUTH", guidKey);
                    ((CCacheManagerBase)CCacheManager.GlobalCache).Remove("UAUTHCurrencyCulture", guidKey);
                    ((CCacheManagerBase)CCacheManager.GlobalCache).Remove("UAUTHCurrentUICulture", guidKey);
                    ((CCacheManagerBase)CCacheManager.GlobalCache).Remove("UAUTHPrirenorConfig", guidKey);
                    CCacheManager.DataCache.Remove("UAUTHBasicAuthenticationUsername", string.Format("{0}", userGuid));
                }
                ((CCacheManagerBase)CCacheManager.GlobalCache).Remove("ACI", "*");
                ((CCacheManagerBase)CCacheManager.GlobalCache).Remove("QFPS", "*");
                ((CCacheManagerBase)CCacheManager.GlobalCache).Remove("*", string.Format("{0}", idUser.Value));
                return;
            }
            ((CCacheManagerBase)CCacheManager.GlobalCache).Remove("USR", "*");
            ((CCacheManagerBase)CCacheManager.GlobalCache).Remove("UNI", "*");
            ((CCacheManagerBase)CCacheManager.GlobalCache).Remove("UAUTH", "*");
            ((CCacheManagerBase)CCacheManager.GlobalCache).Remove("UAUTHUserCredential", "*");
            ((CCacheManagerBase)CCacheManager.GlobalCache).Remove("CAT", "*");
            ((CCacheManagerBase)CCacheManager.GlobalCache).Remove("APP", "*");
            ((CCacheManagerBase)CCacheManager.GlobalCache).Remove("APPAUTH", "*");
            ((CCacheManagerBase)CCacheManager.GlobalCache).Remove("WFCLSAUTH", "*");
            ((CCacheManagerBase)CCacheManager.GlobalCache).Remove("USRMGR", "DOMAINS");
            ((CCacheManagerBase)CCacheManager.GlobalCache).Remove("USRMGR", "ALLDOMAINS");
            ((CCacheManagerBase)CCacheManager.GlobalCache).Remove("UAUTH", "UserCount");
        }

        /// <summary>
        /// Sequence values come from ISequenceManager by name or by id.
        /// </summary>
        public static int GetNextSeqValueStr(string sSequenceName)
        {
            return ServiceLocator.GlobalLazyComponentForLegacyCode<ISequenceManager>.Service.GetNextValue(sSequenceName);
        }

        public static int GetNextSeqValueInt(int idSequence)
        {
            return ServiceLocator.GlobalLazyComponentForLegacyCode<ISequenceManager>.Service.GetNextValue(idSequence);
        }

        public static void ResetSequenceValue(string sSequenceName)
        {
            ServiceLocator.GlobalLazyComponentForLegacyCode<ISequenceManager>.Service.ResetSequenceValue(sSequenceName);
        }

        /// <summary>
        /// Updates the ECM metadata of the file at xPath; the value there must be an
        /// ECMFileUploadRecord, whose attribute id and content type select the metadata
        /// definitions. Current values are loaded, entries from data replace those whose metadata
        /// id or name matches, and the result is written back to the record in the scope.
        /// </summary>
        public static void UpdateECMMetadata(ICAPIWorkItem apiWorkItem, Hashtable data, string xPath)
        {
            FileUploadInfo fileUploadInfo = GetFileUploadInfo(xPath, apiWorkItem.Id, apiWorkItem.Scope.Id);
            MetadataRequest metadataRequest = GetMetadataRequest();
            object fileRecord = ((IXPathable)apiWorkItem).getXPath(fileUploadInfo.FullXPath);
            if (fileRecord is ECMFileUploadRecord)
            {
                fileUploadInfo.IdAttribute = ((FileUploadRecord)(ECMFileUploadRecord)fileRecord).getIdAttrib();
                fileUploadInfo.IdContentType = ((FileUploadRecord)(ECMFileUploadRecord)fileRecord).getIdContentType();
            }
            else
            {
                throw new Exception("Invalid ECM File Upload Record");
            }
            List<CECMMetadataValue> metadata = GetMetadata(fileUploadInfo, metadataRequest);
            Dictionary<string, object> values = GetData(data);
            UpdateMetadataObject(metadata, values);
            updateScopeMetadata(fileUploadInfo, metadataRequest, metadata);
        }

        /// <summary>
        /// Skips null values and values whose text is empty, so such entries leave the loaded
        /// metadata as it is.
        /// </summary>
        private static Dictionary<string, object> GetData(Hashtable data)
        {
            Dictionary<string, object> values = new Dictionary<string, object>();
            foreach (DictionaryEntry entry in data)
            {
                string key = System.Convert.ToString(entry.Key);
                object value = entry.Value;
                if (value != null && value.ToString().Length > 0)
                {
                    values.Add(key, value);
                }
            }
            return values;
        }

        /// <summary>
        /// IdFileUpload is set to 0 rather than left null, so GetMetadata reads the record at the
        /// XPath.
        /// </summary>
        private static FileUploadInfo GetFileUploadInfo(string xPath, long idWorkitem, long idScope)
        {
            return new FileUploadInfo
            {
                IdFileUpload = 0L,
                IdWorkItem = idWorkitem,
                FullXPath = xPath,
                IdScope = idScope
            };
        }

        private static MetadataRequest GetMetadataRequest()
        {
            return new MetadataRequest
            {
                IdRender = 0,
                MetadataXPathContext = ""
            };
        }

        /// <summary>
        /// Resolves the scope by id and reads the file record from it when an upload id is present.
        /// </summary>
        private static List<CECMMetadataValue> GetMetadata(FileUploadInfo fileUploadInfo, MetadataRequest metadataRequest)
        {
            IScopeable scope = ServiceLocator.GlobalLazyComponentForLegacyCode<IScopeManager>.Service.getScope(fileUploadInfo.IdScope);
            ECMFileUploadRecord fileUploadRecord = null;
            if (fileUploadInfo.IdFileUpload.HasValue)
            {
                string fullXPath = fileUploadInfo.FullXPath;
                fileUploadRecord = (ECMFileUploadRecord)((IXPathable)scope).getXPath(fullXPath);
            }
            return GetDocumentMetadata(scope, fileUploadInfo.IdContentType, fileUploadRecord, metadataRequest);
        }

        /// <summary>
        /// When the record has an ECM id but no local metadata, the stored values are fetched from
        /// the content manager, and each is made read-only when the render maps it to an XPath.
        /// Otherwise values are built from the content type's definitions through GetMetadataValue.
        /// </summary>
        private static List<CECMMetadataValue> GetDocumentMetadata(IScopeable scope, Guid? idContentType, ECMFileUploadRecord fileUploadRecord, MetadataRequest metadataRequest)
        {
            List<CECMMetadataValue> metadataValues = new List<CECMMetadataValue>();
            if (fileUploadRecord != null && fileUploadRecord.getEcmId() != null && fileUploadRecord.getMetadata() == null)
            {
                metadataValues = ServiceLocator.GlobalLazyComponentForLegacyCode<IContentManagerFacade>.Service.GetObjectMetadataAttributeValues(idContentType.GetValueOrDefault(), fileUploadRecord.getEcmId());
                foreach (CECMMetadataValue metadataValue in metadataValues)
                {
                    string xpath = null;
                    ECMFileUploadMetadata uploadMetadata = null;
                    Dictionary<string, ECMFileUploadMetadata> renderMetadata = GetEmptyECMFileUploadMetadata(metadataRequest.IdRender);
                    if (renderMetadata.ContainsKey(metadataValue.getDefinition().getMetadataId()))
                    {
                        uploadMetadata = renderMetadata[metadataValue.getDefinition().getMetadataId()];
                    }
                    if (uploadMetadata != null)
                    {
                        xpath = uploadMetadata.getXpath();
                    }
                    if (xpath != null)
                    {
                        metadataValue.getDefinition().getMetadataDescription().setReadOnly(true);
                        metadataValue.getDefinition().getMetadataDescription().setRequired(false);
                    }
                    else
                    {
                        metadataValue.getDefinition().getMetadataDescription().setReadOnly(false);
                    }
                }
            }
            else
            {
                List<CECMMetadataDefinition> definitions = ServiceLocator.GlobalLazyComponentForLegacyCode<IContentManagerFacade>.Service.GetMetadataDefinition(idContentType.GetValueOrDefault());
                Dictionary<string, ECMFileUploadMetadata> renderMetadata = GetEmptyECMFileUploadMetadata(metadataRequest.IdRender);
                foreach (CECMMetadataDefinition definition in definitions)
                {
                    CECMMetadataValue metadataValue = GetMetadataValue(definition, fileUploadRecord, renderMetadata, scope, metadataRequest.MetadataXPathContext);
                    metadataValues.Add(metadataValue);
                }
            }
            return metadataValues;
        }

        /// <summary>
        /// The value comes from the record's own metadata first; if absent and the render maps the
        /// metadata to an XPath, it is read from the scope at that path joined to the context.
        /// XPath-bound definitions become read-only and not required. The value becomes text with
        /// single quotes removed, so O'Neil is stored as ONeil.
        /// </summary>
        private static CECMMetadataValue GetMetadataValue(CECMMetadataDefinition definition, ECMFileUploadRecord fileUploadRecord, Dictionary<string, ECMFileUploadMetadata> ecmMetadataByIdRender, IScopeable scope, string metadataXpathContext)
        {
            object value = null;
            string xpath;
            ECMFileUploadMetadata renderMetadata;
            if (fileUploadRecord != null && fileUploadRecord.getMetadata() != null)
            {
                ECMFileUploadMetadata recordMetadata = fileUploadRecord.getMetadata()[definition.getMetadataId()];
                if (recordMetadata != null)
                {
                    value = recordMetadata.getValue();
                }
            }
            xpath = null;
            renderMetadata = null;
            if (ecmMetadataByIdRender.ContainsKey(definition.getMetadataId()))
            {
                renderMetadata = ecmMetadataByIdRender[definition.getMetadataId()];
            }
            if (renderMetadata != null)
            {
                xpath = renderMetadata.getXpath();
            }
            if (value == null && xpath != null)
            {
                string fullXPath = XPathUtil.ConcatXPath(metadataXpathContext, xpath);
                value = ((IXPathable)scope).getXPath(fullXPath);
            }
            if (xpath != null)
            {
                definition.getMetadataDescription().setReadOnly(true);
                definition.getMetadataDescription().setRequired(false);
            }
            if (value != null)
            {
                value = value.ToString().Replace("'", "");
            }
            return new CECMMetadataValue(definition, value);
        }

        /// <summary>
        /// Sets the record's context, a modified flag and the merged metadata dictionary while an
        /// operation cache is registered; the history log is serialised and the cache unregistered
        /// in finally.
        /// </summary>
        public static CECMStatus.ECMStatus updateScopeMetadata(FileUploadInfo fileRequestInfo, MetadataRequest metadataRequest, List<CECMMetadataValue> documentMetadata)
        {
            ECMFileUploadRecord fileUploadRecord = null;
            try
            {
                CCacheManager.RegisterOperationCache();
                IScopeable scope = ServiceLocator.GlobalLazyComponentForLegacyCode<IScopeManager>.Service.getScope(fileRequestInfo.IdScope);
                string fullXPath = fileRequestInfo.FullXPath;
                fileUploadRecord = (ECMFileUploadRecord)((IXPathable)scope).getXPath(fullXPath);
                ((BaseEntity)fileUploadRecord).setXPath("metadataXPathContext", metadataRequest.MetadataXPathContext);
                Dictionary<string, ECMFileUploadMetadata> metadata = GetECMFileUploadMetadata(documentMetadata, metadataRequest.IdRender);
                ((BaseEntity)fileUploadRecord).setXPath("metadataModified", true);
                ((BaseEntity)fileUploadRecord).setXPath("metadata", metadata);
            }
            finally
            {
                HistoryLogManager.serialize();
                CCacheManager.UnregisterOperationCache();
            }
            return fileUploadRecord.getEcmStatus();
        }

        /// <summary>
        /// Starts from the render's template entries, which carry XPaths, then sets the value on an
        /// entry with a matching metadata id or adds a new entry for ids the render lacks.
        /// </summary>
        private static Dictionary<string, ECMFileUploadMetadata> GetECMFileUploadMetadata(List<CECMMetadataValue> metadataValues, int idRender)
        {
            Dictionary<string, ECMFileUploadMetadata> uploadMetadata = GetEmptyECMFileUploadMetadata(idRender);
            if (metadataValues != null)
            {
                foreach (CECMMetadataValue metadataValue in metadataValues)
                {
                    ECMFileUploadMetadata metadata = null;
                    if (uploadMetadata.Count > 0)
                    {
                        try
                        {
                            if (uploadMetadata.ContainsKey(metadataValue.getDefinition().getMetadataId()))
                            {
                                metadata = uploadMetadata[metadataValue.getDefinition().getMetadataId()];
                            }
                            else
                            {
                                metadata = null;
                            }
                        }
                        catch (Exception)
                        {
                            metadata = null;
                        }
                    }
                    if (metadata != null)
                    {
                        metadata.setValue(metadataValue.getValue());
                    }
                    else
                    {
                        metadata = new ECMFileUploadMetadata();
                        metadata.setMetadataId(metadataValue.getDefinition().getMetadataId());
                        metadata.setValue(metadataValue.getValue());
                        uploadMetadata.Add(metadataValue.getDefinition().getMetadataId(), metadata);
                    }
                }
            }
            return uploadMetadata;
        }

        /// <summary>
        /// Template keyed by metadata id, holding the XPath of each render mapping and no value.
        /// </summary>
        private static Dictionary<string, ECMFileUploadMetadata> GetEmptyECMFileUploadMetadata(int idRender)
        {
            Dictionary<string, ECMFileUploadMetadata> uploadMetadata = new Dictionary<string, ECMFileUploadMetadata>();
            foreach (BAECMMetadata ecmMetadata in ServiceLocator.GlobalLazyComponentForLegacyCode<IContentManagerFacade>.Service.GetEcmMetadataByIdRender(idRender))
            {
                ECMFileUploadMetadata metadata = new ECMFileUploadMetadata();
                string metadataId = ecmMetadata.getMetadataId();
                metadata.setMetadataId(metadataId);
                metadata.setXpath(ecmMetadata.getXpath());
                uploadMetadata.Add(metadataId, metadata);
            }
            return uploadMetadata;
        }

        /// <summary>
        /// For each supplied key, the first metadata in list order whose id or name matches it,
        /// ignoring case, receives the value; keys that match nothing are ignored.
        /// </summary>
        private static void UpdateMetadataObject(List<CECMMetadataValue> ecmMetadata, Dictionary<string, object> metadataValues)
        {
            foreach (KeyValuePair<string, object> metadataValue in metadataValues)
            {
                foreach (CECMMetadataValue metadata in ecmMetadata)
                {
                    if (string.Compare(metadata.getDefinition().getMetadataId(), metadataValue.Key, true) == 0)
                    {
                        metadata.setValue(metadataValue.Value);
                        break;
                    }
                    if (string.Compare(metadata.getDefinition().getMetadataDescription().getName(), metadataValue.Key, true) == 0)
                    {
                        metadata.setValue(metadataValue.Value);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Public concatenation entry points differ only in where the files come from and whether
        /// Word or PDF is produced.
        /// </summary>
        public static byte[] ConcatDocumentsFromTwoXpathsToWord(ICAPIWorkItem Me, string fileUploadRecordXpath1, string fileUploadRecordXpath2)
        {
            return ConcatDocuments(Me, fileUploadRecordXpath1, fileUploadRecordXpath2, ExportType.Word);
        }

        public static byte[] ConcatDocumentsFromTwoXpathsToPdf(ICAPIWorkItem Me, string fileUploadRecordXpath1, string fileUploadRecordXpath2)
        {
            return ConcatDocuments(Me, fileUploadRecordXpath1, fileUploadRecordXpath2, ExportType.Pdf);
        }

        public static byte[] ConcatDocumentsFromXpathFileToWord(ICAPIWorkItem Me, string fileUploadRecordsXpath)
        {
            return ConcatDocuments(Me, fileUploadRecordsXpath, ExportType.Word);
        }

        public static byte[] ConcatDocumentsFromXpathFileToPdf(ICAPIWorkItem Me, string fileUploadRecordsXpath)
        {
            return ConcatDocuments(Me, fileUploadRecordsXpath, ExportType.Pdf);
        }

        public static byte[] ConcatDocumentsFromFilesArrayToWord(ArrayList files)
        {
            return ConcatDocuments(files, ExportType.Word);
        }

        public static byte[] ConcatDocumentsFromFilesArrayToPdf(ArrayList files)
        {
            return ConcatDocuments(files, ExportType.Pdf);
        }

        /// <summary>
        /// Reads each XPath from the work item's context; a value may be a byte array, one file
        /// record or a list. When only one side has a value and it is a single record or byte
        /// array, its bytes are returned unchanged, without conversion to exportType. Otherwise
        /// both sides are joined in order and concatenated; with no values at all an empty list is
        /// passed on.
        /// </summary>
        private static byte[] ConcatDocuments(ICAPIWorkItem Me, string fileUploadRecordXpath1, string fileUploadRecordXpath2, ExportType exportType)
        {
            byte[] firstBytes = null;
            ArrayList firstList = null;
            FileUploadRecord firstRecord = null;
            byte[] secondBytes = null;
            ArrayList secondList = null;
            FileUploadRecord secondRecord = null;
            if (!string.IsNullOrEmpty(fileUploadRecordXpath1))
            {
                object firstValue = ((IXPathable)Me.Context).getXPath(fileUploadRecordXpath1);
                firstBytes = firstValue as byte[];
                firstList = firstValue as ArrayList;
                firstRecord = firstValue as FileUploadRecord;
            }
            if (!string.IsNullOrEmpty(fileUploadRecordXpath2))
            {
                object secondValue = ((IXPathable)Me.Context).getXPath(fileUploadRecordXpath2);
                secondBytes = secondValue as byte[];
                secondList = secondValue as ArrayList;
                secondRecord = secondValue as FileUploadRecord;
            }
            bool hasFirst = firstList != null || firstRecord != null || firstBytes != null;
            bool hasSecond = secondList != null || secondRecord != null || secondBytes != null;
            if (!hasFirst && secondRecord != null)
            {
                return UtilCommons.ArrayConvertToByte(secondRecord.getData());
            }
            if (!hasFirst && secondBytes != null)
            {
                return secondBytes;
            }
            if (!hasSecond && firstRecord != null)
            {
                return UtilCommons.ArrayConvertToByte(firstRecord.getData());
            }
            if (!hasSecond && firstBytes != null)
            {
                return firstBytes;
            }
            ArrayList files = new ArrayList();
            if (firstRecord != null)
            {
                files.Add(firstRecord);
            }
            else if (firstBytes != null)
            {
                files.Add(firstBytes);
            }
            else if (firstList != null)
            {
                files.AddRange(firstList);
            }
            if (secondRecord != null)
            {
                files.Add(secondRecord);
            }
            else if (secondBytes != null)
            {
                files.Add(secondBytes);
            }
            else if (secondList != null)
            {
                files.AddRange(secondList);
            }
            return ConcatDocuments(files, exportType);
        }

        /// <summary>
        /// A list must contain only file records or the call fails; a single record becomes a
        /// one-item list; any other or missing value gives an empty list.
        /// </summary>
        private static byte[] ConcatDocuments(ICAPIWorkItem Me, string fileUploadRecordsXpath, ExportType exportType)
        {
            object value = null;
            if (!string.IsNullOrEmpty(fileUploadRecordsXpath))
            {
                value = ((IXPathable)Me.Context).getXPath(fileUploadRecordsXpath);
            }
            ArrayList records = value as ArrayList;
            FileUploadRecord singleRecord = value as FileUploadRecord;
            ArrayList files = new ArrayList();
            if (records != null)
            {
                foreach (object item in records)
                {
                    FileUploadRecord record = item as FileUploadRecord;
                    if (record == null)
                    {
                        throw new InvalidOperationException("The xpath must be of a file attribute");
                    }
                    files.Add(record);
                }
            }
            else if (singleRecord != null)
            {
                files.Add(singleRecord);
            }
            return ConcatDocuments(files, exportType);
        }

        /// <summary>
        /// Accepts byte arrays and file records only, keeps their order, and hands the bytes to the
        /// document templates service to build one document of the requested type.
        /// </summary>
        private static byte[] ConcatDocuments(ArrayList files, ExportType exportType)
        {
            if (files == null)
            {
                throw new InvalidOperationException("The files must be not null");
            }
            List<byte[]> documents = new List<byte[]>();
            foreach (object file in files)
            {
                FileUploadRecord record = file as FileUploadRecord;
                byte[] bytes = file as byte[];
                if (bytes != null)
                {
                    documents.Add(bytes);
                }
                else if (record != null)
                {
                    documents.Add(UtilCommons.ArrayConvertToByte(record.getData()));
                }
                else
                {
                    throw new InvalidOperationException("Cannot concat an element different from a byte[] or a FileUploadRecord");
                }
            }
            return ServiceLocator.GlobalLazyComponentForLegacyCode<IDocumentTemplatesFacade>.Service.ConcatenateDocuments(documents, exportType);
        }

        /// <summary>
        /// Reads a worksheet into a DataTable; the AsString variant asks ExcelCreator for string
        /// cells.
        /// </summary>
        public static DataTable GetDataTableFromWorkSheet(sbyte[] oFileData, int iSheetId)
        {
            return new ExcelCreator().GetDataTableFromWorkSheet(oFileData, iSheetId);
        }

        public static DataTable GetDataTableFromWorkSheetAsString(sbyte[] oFileData, int iSheetId)
        {
            return new ExcelCreator().GetDataTableFromWorkSheetAsString(oFileData, iSheetId);
        }

        /// <summary>
        /// Conversions to PDF are done by PDFCreator.
        /// </summary>
        public static byte[] ConvertRTFtoPDF(byte[] oFileData)
        {
            return new PDFCreator().ConvertRTFToPDF(oFileData);
        }

        public static byte[] ConvertWordtoPDF(byte[] oFileData)
        {
            return new PDFCreator().ConvertWordToPDF(oFileData);
        }

        /// <summary>
        /// Both names are required; service failures are rethrown as UtilException with the
        /// original message only.
        /// </summary>
        public static string GetEntityLog(string entityName, string attribName, int surrogateKey)
        {
            if (string.IsNullOrEmpty(entityName) || string.IsNullOrEmpty(attribName))
            {
                throw new ArgumentNullException();
            }
            try
            {
                return ServiceLocator.GlobalLazyComponentForLegacyCode<IPersonalInformationFacade>.Service.GenerateReporEntityLog(entityName, attribName, surrogateKey);
            }
            catch (Exception ex)
            {
                throw new UtilException(BaseApplicationException.ENumberError.PersonalInformationError, ex.Message);
            }
        }

        /// <summary>
        /// Failures are wrapped as in GetEntityLog.
        /// </summary>
        public static void AnonymizeEntityLog(string entityName, string attribName, int surrogateKey)
        {
            try
            {
                ServiceLocator.GlobalLazyComponentForLegacyCode<IPersonalInformationFacade>.Service.AnonymizeEntityLog(entityName, attribName, surrogateKey);
            }
            catch (Exception ex)
            {
                throw new UtilException(BaseApplicationException.ENumberError.PersonalInformationError, ex.Message);
            }
        }

        public static void usingAttrib(string entity, string attrib)
        {
        }

        public static void usingXPath(string entity, string xpath)
        {
        }

        public static void usingXPath(string xpath)
        {
        }

        /// <summary>
        /// Builds the summary under the case's working credential; the second overload reports on
        /// another case number.
        /// </summary>
        public static byte[] CreateCaseReport(ICAPIWorkItem Me)
        {
            CCredential credential = Me.Case.WorkingCredential;
            return ServiceLocator.GlobalLazyComponentForLegacyCode<ICaseSummaryFacade>.Service.CreateCaseReport((ICredential)credential, Me.Case.CaseNumber).CaseSummaryFile;
        }

        public static byte[] CreateCaseReport(ICAPIWorkItem Me, string radNumber)
        {
            CCredential credential = Me.Case.WorkingCredential;
            return ServiceLocator.GlobalLazyComponentForLegacyCode<ICaseSummaryFacade>.Service.CreateCaseReport((ICredential)credential, radNumber).CaseSummaryFile;
        }

        /// <summary>
        /// Shadows System.Math inside CHelper, which is why the methods below call System.Math
        /// explicitly and why ToInt's Math.Floor resolves here.
        /// </summary>
        public static class Math
        {
            /// <summary>
            /// Seeded from the clock ticks cast to int and shared by both Rand overloads.
            /// </summary>
            private static readonly Random _random = new Random((int)DateTime.Now.Ticks);

            /// <summary>
            /// Null input and lists with non-numeric elements raise ApplicationException before
            /// averaging; Max and Min follow the same steps.
            /// </summary>
            public static double Average(IEnumerable values)
            {
                if (values == null)
                {
                    throw new ApplicationException(TxtRsrc.CHelper_Math_Average_ParemeterUndefined);
                }
                List<double> numbers = ConvertArrayListToListDouble(values);
                if (numbers == null)
                {
                    throw new ApplicationException(TxtRsrc.CHelper_Math_Average_ListNoValid);
                }
                return OperationAverage(numbers);
            }

            /// <summary>
            /// Divides by 100, so 50 gives 0.5. Equals is used because, unlike ==, double.Equals is
            /// true for NaN.
            /// </summary>
            public static double Percentage(double val)
            {
                if (val.Equals(double.NaN) || val.Equals(double.NegativeInfinity) || val.Equals(double.PositiveInfinity))
                {
                    throw new ApplicationException(TxtRsrc.CHelper_Math_Percentage_ParameterUndefined);
                }
                return val / 100d;
            }

            /// <summary>
            /// DivRem truncates toward zero, so Quotient(-7, 2) is -3 and Module(-7, 2) is -1.
            /// </summary>
            public static int Quotient(int dividend, int divisor)
            {
                if (divisor == 0)
                {
                    throw new DivideByZeroException(TxtRsrc.CHelper_Math_Quotient_DivideByZero);
                }
                int remainder;
                return System.Math.DivRem(dividend, divisor, out remainder);
            }

            public static int Module(int dividend, int divisor)
            {
                if (divisor == 0)
                {
                    throw new DivideByZeroException(TxtRsrc.CHelper_Math_Module_DivideByZero);
                }
                int remainder;
                System.Math.DivRem(dividend, divisor, out remainder);
                return remainder;
            }

            public static double Abs(double val)
            {
                if (val.Equals(double.NaN))
                {
                    throw new ApplicationException(TxtRsrc.CHelper_Math_Abs_ParameterUndefined);
                }
                return System.Math.Abs(val);
            }

            /// <summary>
            /// The upper bound is exclusive, so Rand(1, 6) returns 1 to 5 and Rand(3, 3) returns 3.
            /// </summary>
            public static int Rand(int from, int to)
            {
                if (from > to)
                {
                    throw new ApplicationException(TxtRsrc.CHelper_Math_Rand_ArgumentOutOfRange);
                }
                return _random.Next(from, to);
            }

            public static double Rand()
            {
                return _random.NextDouble();
            }

            public static double Max(IEnumerable values)
            {
                if (values == null)
                {
                    throw new ApplicationException(TxtRsrc.CHelper_Math_Max_ParameterUndefined);
                }
                List<double> numbers = ConvertArrayListToListDouble(values);
                if (numbers == null)
                {
                    throw new ApplicationException(TxtRsrc.CHelper_Math_Max_ListNoValid);
                }
                return OperationMax(numbers);
            }

            public static double Min(IEnumerable values)
            {
                if (values == null)
                {
                    throw new ApplicationException(TxtRsrc.CHelper_Math_Min_ParameterUndefined);
                }
                List<double> numbers = ConvertArrayListToListDouble(values);
                if (numbers == null)
                {
                    throw new ApplicationException(TxtRsrc.CHelper_Math_Min_ListNoValid);
                }
                return OperationMin(numbers);
            }

            /// <summary>
            /// Negative input is checked first, so -∞ reports as negative rather than undefined.
            /// </summary>
            public static double Sqrt(double val)
            {
                if (val < 0d)
                {
                    throw new ApplicationException(TxtRsrc.CHelper_Math_Sqrt_ParameterNegative);
                }
                if (val.Equals(double.NaN) || val.Equals(double.PositiveInfinity))
                {
                    throw new ApplicationException(TxtRsrc.CHelper_Math_Sqrt_ParameterUndefined);
                }
                return System.Math.Sqrt(val);
            }

            /// <summary>
            /// Zero and negative input are refused before the undefined check, so -∞ reports as
            /// zero-or-less.
            /// </summary>
            public static double Log10(double val)
            {
                if (val <= 0d)
                {
                    throw new ApplicationException(TxtRsrc.CHelper_Math_Log10_ParameterZeroOrLess);
                }
                if (val.Equals(double.PositiveInfinity) || val.Equals(double.NaN))
                {
                    throw new ApplicationException(TxtRsrc.CHelper_Math_Log10_ParameterUndefined);
                }
                return System.Math.Log10(val);
            }

            /// <summary>
            /// Unlike Log10, the undefined check runs first; the result is also passed through
            /// ValidateValueSize.
            /// </summary>
            public static double Ln(double val)
            {
                if (val.Equals(double.NaN) || val.Equals(double.PositiveInfinity))
                {
                    throw new ApplicationException(TxtRsrc.CHelper_Math_Ln_ParameterUndefined);
                }
                if (val <= 0d)
                {
                    throw new ApplicationException(TxtRsrc.CHelper_Math_Ln_ParameterIsNegativeOrZero);
                }
                double result = System.Math.Log(val);
                if (!ValidateValueSize(result))
                {
                    throw new ApplicationException(TxtRsrc.CHelper_Math_Ln_ResultTooLarge);
                }
                return result;
            }

            /// <summary>
            /// Rejects inputs whose result would be undefined or infinite. A negative base needs a
            /// power whose text parses as an int: 2.0 prints as "2" and passes, 2.5 fails. It also
            /// throws for an infinite base with a positive power, a base at or below -1 or above 1
            /// with power +∞, a base from -1 up to but not including 1 with power -∞, and zero with
            /// a negative power.
            /// </summary>
            public static double Pow(double val, double power)
            {
                if (val.Equals(double.NaN) || power.Equals(double.NaN))
                {
                    throw new ApplicationException(TxtRsrc.CHelper_Math_Pow_BaseOrPowIsUndefined);
                }
                if (val.Equals(double.PositiveInfinity) || val.Equals(double.NegativeInfinity))
                {
                    if (power > 0d)
                    {
                        throw new ApplicationException(TxtRsrc.CHelper_Math_Pow_BaseIsInfinite);
                    }
                }
                int integerPower = 0;
                if (val < 0d && !power.Equals(double.PositiveInfinity) && !power.Equals(double.NegativeInfinity) && !int.TryParse(power.ToString(), out integerPower))
                {
                    throw new ApplicationException(TxtRsrc.CHelper_Math_Pow_BaseIsNegativePowerIsNotInt);
                }
                if (-1d >= val || val > 1d)
                {
                    if (power.Equals(double.PositiveInfinity))
                    {
                        throw new ApplicationException(TxtRsrc.CHelper_Math_Pow_BaseIsNotBetween1AndNegative1);
                    }
                }
                if (-1d <= val && val < 1d && power.Equals(double.NegativeInfinity))
                {
                    throw new ApplicationException(TxtRsrc.CHelper_Math_Pow_BaseIsBetween1AndNegative1);
                }
                if (val.Equals(0d) && power < 0d)
                {
                    throw new ApplicationException(TxtRsrc.CHelper_Math_Pow_BaseIsZeroPowerIsNegative);
                }
                return System.Math.Pow(val, power);
            }

            /// <summary>
            /// The result is checked with ValidateValueSize: Exp(40) is about 2.35E+17, 18 integer
            /// digits, so it throws.
            /// </summary>
            public static double Exp(double val)
            {
                if (val.Equals(double.NaN) || val.Equals(double.PositiveInfinity))
                {
                    throw new ApplicationException(TxtRsrc.CHelper_Math_Exp_ParameterIsUndefined);
                }
                double result = System.Math.Exp(val);
                if (!ValidateValueSize(result))
                {
                    throw new ApplicationException(TxtRsrc.CHelper_Math_Exp_ResultTooLarge);
                }
                return result;
            }

            /// <summary>
            /// NaN and both infinities are refused; other values are cut toward zero and cast to
            /// int.
            /// </summary>
            public static int Truncate(double val)
            {
                if (val.Equals(double.NaN) || val.Equals(double.PositiveInfinity) || val.Equals(double.NegativeInfinity))
                {
                    throw new ApplicationException(TxtRsrc.CHelper_Math_Truncate_ParameterUndefined);
                }
                return (int)System.Math.Truncate(val);
            }

            /// <summary>
            /// Round, Floor and Ceiling pass straight to System.Math with no checks.
            /// </summary>
            public static double Round(double val)
            {
                return System.Math.Round(val);
            }

            public static double Round(double val, int decimals)
            {
                return System.Math.Round(val, decimals);
            }

            public static double Floor(double val)
            {
                return System.Math.Floor(val);
            }

            public static double Ceiling(double val)
            {
                return System.Math.Ceiling(val);
            }

            /// <summary>
            /// Null and text that does not parse as a double count as NaN; parsed numbers are
            /// tested with double.IsNaN.
            /// </summary>
            public static bool IsNaN(object valueToEvaluate)
            {
                if (valueToEvaluate == null)
                {
                    return true;
                }
                double number;
                if (!double.TryParse(valueToEvaluate.ToString(), out number))
                {
                    return true;
                }
                return double.IsNaN(number);
            }

            /// <summary>
            /// JScript arrays are read by index up to their length; other sequences are enumerated.
            /// Any element whose text does not parse returns null, which the callers report as an
            /// invalid list.
            /// </summary>
            private static List<double> ConvertArrayListToListDouble(IEnumerable values)
            {
                List<double> numbers = new List<double>();
                ArrayObject scriptArray = values as ArrayObject;
                if (scriptArray == null)
                {
                    foreach (object value in values)
                    {
                        double number;
                        if (!double.TryParse(value.ToString(), out number))
                        {
                            return null;
                        }
                        numbers.Add(number);
                    }
                }
                else
                {
                    for (int index = 0; index < (int)scriptArray.length; index++)
                    {
                        double number;
                        if (!double.TryParse(scriptArray[index].ToString(), out number))
                        {
                            return null;
                        }
                        numbers.Add(number);
                    }
                }
                return numbers;
            }

            /// <summary>
            /// Empty lists and lists holding NaN or an infinity are refused before LINQ Average
            /// runs.
            /// </summary>
            private static double OperationAverage(List<double> values)
            {
                if (values.Count().Equals(0))
                {
                    throw new ApplicationException(TxtRsrc.CHelper_Math_Average_Empty);
                }
                bool hasNaN = values.Any(x => x.Equals(double.NaN));
                bool hasPositiveInfinity = values.Any(x => x.Equals(double.PositiveInfinity));
                bool hasNegativeInfinity = values.Any(x => x.Equals(double.NegativeInfinity));
                if (hasNaN | hasPositiveInfinity | hasNegativeInfinity)
                {
                    throw new ApplicationException(TxtRsrc.CHelper_Math_Average_HasUndefined);
                }
                return values.Average();
            }

            /// <summary>
            /// Seeded with double.MinValue so the fold returns the largest element of a non-empty
            /// list; OperationMin mirrors it with double.MaxValue.
            /// </summary>
            private static double OperationMax(List<double> values)
            {
                if (values.Count().Equals(0))
                {
                    throw new ApplicationException(TxtRsrc.CHelper_Math_Max_Empty);
                }
                return values.Aggregate(double.MinValue, (current, next) => System.Math.Max(current, next));
            }

            private static double OperationMin(List<double> values)
            {
                if (values.Count().Equals(0))
                {
                    throw new ApplicationException(TxtRsrc.CHelper_Math_Min_Empty);
                }
                return values.Aggregate(double.MaxValue, (current, next) => System.Math.Min(current, next));
            }

            /// <summary>
            /// A value whose text uses exponent notation is reformatted with nine decimals; it is
            /// rejected when its integer part has more than 15 characters. Commas become dots
            /// first, so cultures with a comma decimal separator split at the same place.
            /// </summary>
            private static bool ValidateValueSize(double val)
            {
                bool valid = true;
                string text = string.Empty;
                if (val.ToString().ToLower().Contains("e"))
                {
                    try
                    {
                        text = double.Parse(val.ToString()).ToString("F9");
                    }
                    catch
                    {
                    }
                }
                else
                {
                    text = val.ToString();
                }
                if (text.Replace(",", ".").Split('.')[0].Length > 15)
                {
                    valid = false;
                }
                return valid;
            }
        }
    }
}
