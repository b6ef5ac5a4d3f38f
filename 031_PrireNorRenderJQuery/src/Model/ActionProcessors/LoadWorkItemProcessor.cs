/*
 * Opens a work item of a case for the current request. It fetches the work item named by the case
 * scope context and rejects it when the work item or its case is in a state that cannot be worked
 * on. When the requesting user may see the work item, it attaches the work item and a scope built
 * for it to the context. It then publishes the credential, work item, process and context to the
 * operation caches for later code in the same operation. The private helpers decide assignment by
 * direct assignment or by delegation.
 */
using PrireNor.Authentication;
using PrireNor.Cache;
using PrireNor.Defs;
using PrireNor.Render.JQuery.ExceptionManagement;
using PrireNor.Render.JQuery.Facade;
using PrireNor.Render.JQuery.Model.Request;
using PrireNor.Render.JQuery.Model.Request.Context.ScopeContext;
using PrireNor.Render.JQuery.Trace;
using PrireNor.Render.JQuery.View;
using PrireNor.WFES;
using PrireNor.WFES.ProcessEngine.PlanBoard;
using Prirenor.Injection;
using PrireNor.Web.Interfaces.Plans;
using PrireNor.Organization.UserDelegate;
using System.Collections.Generic;
using System;
using Prirenor.Diagnostics.Collector;
using PrireNor.WFES.WFE.Share;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Render.JQuery.Model.ActionProcessors
{
    internal class LoadWorkItemProcessor : ActionHandler
    {
        private static readonly RenderTrace log = new RenderTrace(typeof(LoadWorkItemProcessor));
        private readonly IWFEFacade _wfeFacade;
        private readonly CCredential _credential;
        private readonly IOperationalCache _operationalCache;
        private IPlanManager _planManager;
        private readonly IUserDelegationManager _userDelegationManager;

        /// <summary>
        /// The plan and delegation managers are resolved from the service locator once, when the
        /// processor is built; the other collaborators are passed in.
        /// </summary>
        internal LoadWorkItemProcessor(IWFEFacade wfeFacade, CCredential credential, IOperationalCache operationalCache)
        {
            _wfeFacade = wfeFacade;
            _credential = credential;
            _operationalCache = operationalCache;
            _planManager = ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Web.Interfaces.Plans.IPlanManager>.Service;
            _userDelegationManager = ServiceLocator.GlobalLazyComponentForLegacyCode<IUserDelegationManager>.Service;
        }

        protected override RequestInfo ProcessAction(RequestInfo requestInfo)
        {
            log.LogParameters("ProcessAction", requestInfo);

            // Validation IdCase
            CaseScopeContext caseDestination = requestInfo.RequestContext.CurrentScopeContext as CaseScopeContext;
            // Both ids are required; a missing one throws ArgumentNullException with no parameter
            // name.
            if (!caseDestination.IdCase.HasValue)
            {
                throw new ArgumentNullException();
            }

            if (!caseDestination.IdWorkItem.HasValue)
            {
                throw new ArgumentNullException();
            }

            // Get the workitem
            CWorkItem workItem = _wfeFacade.GetWorkItem(_credential, caseDestination.IdCase.GetValueOrDefault(), caseDestination.IdWorkItem.GetValueOrDefault());

            if (workItem != null)
            {
                // When a diagnostic event is active, it is tagged with the case number, the
                // process name and the task name. The task's display name is used unless it is
                // null or empty, in which case its Name is used.
                DiagnosticEvent theEvent = DiagnosticEvent.Current;
                if (theEvent != null)
                {
                    theEvent.Define("CaseNumber", workItem.Process.RadicationNumber);
                    theEvent.Define("ProcessName", workItem.Process.ProcessDefinition.DisplayName);
                    theEvent.Define("TaskName", string.IsNullOrEmpty(workItem.Task.DisplayName) ? workItem.Task.Name : workItem.Task.DisplayName);
                }
            }

            // Check if the workitem is opened, closed, aborted or suspended
            if (workItem.WorkItemState == EWorkItemState.Completed || workItem.WorkItemState == EWorkItemState.Suspended || workItem.WorkItemState == EWorkItemState.Completed)
            {
                // A Completed or Suspended work item is rejected with cause WORKITEM_CLOSED.
                throw new InvalidCaseStateException(caseDestination.IdCase.GetValueOrDefault(), InvalidCaseStateException.CAUSES.WORKITEM_CLOSED);
            }

            // Aborted and READY work items are both rejected with cause WORKITEM_ABORTED.
            if (workItem.WorkItemState == EWorkItemState.Aborted || workItem.WorkItemState == EWorkItemState.READY)
            {
                throw new InvalidCaseStateException(caseDestination.IdCase.GetValueOrDefault(), InvalidCaseStateException.CAUSES.WORKITEM_ABORTED);
            }

            // Validate Credential
            if (requestInfo.Credential != null && workItem.IsCurrentUserInWorkitemOrIsShared(requestInfo.Credential))
            {
                // This block runs only when a credential is present and the work item is assigned
                // to or shared with that user. Otherwise the context keeps its earlier work item
                // and scope, and processing still continues below.
                caseDestination.IdWorkItem = workItem.Id;
                caseDestination.CurrentScope = ScopeableFactory.GetScopeable(caseDestination.Process, workItem);

                // Only a plan work item with no scope of its own (IdScope 0 or less) gets the new
                // scope and is pushed to the operation cache as CURRENT_PLAN_APIWORKITEM. A null
                // APIWorkItem counts as not a plan through ?. and ?? false.
                if (workItem.IdScope <= 0 && (workItem.APIWorkItem?.IsPlan ?? false))
                {
                    workItem.Scope = caseDestination.CurrentScope;
                    workItem.APIWorkItem.OverrideSupportScopeSourceFromProcessDefinition(caseDestination.CurrentScope);
                    CCacheManager.OperationCache.PushState("CURRENT_PLAN_APIWORKITEM", workItem.APIWorkItem);
                }

                caseDestination.Workitem = workItem;
            }

            // Setting context
            CCacheManager.OperationCache.Add("CASE_RULE", "CASECONTEXT", caseDestination);

            // Check the state of the process
            switch (workItem.Process.ProcessState)
            {
                // The context was cached before this check, so it stays in the operation cache
                // even when a suspended or completed case throws below. UNKNOWN, Running and
                // SUSPENDING pass, and any state not listed also falls through without error.
                case EProcessState.UNKNOWN:
                case EProcessState.Running:
                case EProcessState.SUSPENDING:

                    // do nothing
                    break;

                // Suspended cases throw with cause CASE_SUSPENDED, completed ones with
                // CASE_CLOSED.
                case EProcessState.Suspended:
                    throw new InvalidCaseStateException(caseDestination.IdCase.GetValueOrDefault(), InvalidCaseStateException.CAUSES.CASE_SUSPENDED);

                case EProcessState.Completed:
                    throw new InvalidCaseStateException(caseDestination.IdCase.GetValueOrDefault(), InvalidCaseStateException.CAUSES.CASE_CLOSED);
            }

            if (requestInfo.Credential != null)
            {
                // The credential and work item go to the injected cache, while the process and the
                // CWI id go to CCacheManager.OperationCache.
                _operationalCache.PushState("CURRENT_CREDENTIAL", requestInfo.Credential);
            }

            _operationalCache.PushState("CURRENT_WORKITEM", workItem);
            CCacheManager.OperationCache.PushState("CURRENT_PROCESS", workItem.Process);
            CCacheManager.OperationCache.Add("CWI", "CWI", workItem.Id);

            log.LogReturnValue("ProcessAction", requestInfo);
            return requestInfo;
        }

        /// <summary>
        /// Determines whether [is current user in workitem].
        /// </summary>
        /// <param name="workitem">The workitem.</param>
        /// <param name="user">The user.</param>
        /// <returns>flag to indicate if the user is assigned to the work items assignees</returns>
        private bool IsCurrentUserInWorkitem(CWorkItem workitem, CCredential user)
        {
            // A user counts as in the work item when directly assigned. Otherwise the user counts
            // when someone who delegates to them for this workflow class is assigned. The
            // delegation lookup runs only when the direct check fails.
            var result = IsCurrentUserInWorkitem(workitem, user.UserId);
            if (!result && this.IsDelegateOfCurrentWorkItem(workitem, user))
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Determines whether [is current user in workitem] [the specified workitem].
        /// </summary>
        /// <param name="workitem">The workitem.</param>
        /// <param name="idUser">The user login.</param>
        /// <returns>flag to indicate if the user is assigned to the work items assignees</returns>
        private static bool IsCurrentUserInWorkitem(CWorkItem workitem, int idUser)
        {
            // Each assignee is cast to CUser, so an assignee of another type throws
            // InvalidCastException. The first matching Id returns true, and an empty assignee list
            // returns false. Example: assignees with Ids 5 and 9 and idUser 9 give true on the
            // second pass.
            foreach (var currentAssignee in workitem.Assignees)
            {
                if (((PrireNor.Organization.CUser)currentAssignee).Id == idUser)
                {
                    return true;
                }
            }

            return false;
        }

        private bool IsDelegateOfCurrentWorkItem(CWorkItem workitem, CCredential credential)
        {
            // Delegations are looked up for the credential's user within the work item's workflow
            // class. Each delegator is checked against the assignees, and the loop continues after
            // a match, so the result is true when any of them is assigned.
            var usersWhoDelegateToUser = _userDelegationManager.GetUsersWhoDelegateToUser(credential.UserId, workitem.Process.ProcessDefinition.WorkflowClassId);
            bool isOfCurrentWorkItem = false;
            foreach (var delegatedUser in usersWhoDelegateToUser)
            {
                if (IsCurrentUserInWorkitem(workitem, delegatedUser))
                {
                    isOfCurrentWorkItem = true;
                }
            }

            return isOfCurrentWorkItem;
        }
    }
}
