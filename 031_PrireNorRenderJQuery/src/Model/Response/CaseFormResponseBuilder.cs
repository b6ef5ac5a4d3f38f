/*
 * Works out, for a request made inside a case, which form to show, which work item is current, and
 * which buttons the form gets. The constructor reads the case scope context and flags the end of
 * the creation phase; that flag suppresses both the form and the buttons. GetGuidFormToDisplay and
 * GetFormButtons both go through GetCurrentWorkitem, which resolves the requested work item once
 * and drops it if it is closed, if the process is closed, or if the user is neither an assignee
 * nor a delegate of one. Several paths also set RequestInfo.DisplayFormAsReadOnly.
 * BuildResponseContext and GetCurrentScope read the stored work item field directly, so they see
 * whatever GetCurrentWorkitem last kept.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrireNor.Defs;
using PrireNor.Defs.Validations;
using PrireNor.PAL;
using PrireNor.Render.JQuery.Metadata;
using PrireNor.Render.JQuery.Model.Controls;
using PrireNor.Render.JQuery.Model.processor;
using PrireNor.Render.JQuery.Model.Request;
using PrireNor.Render.JQuery.Model.Request.Context.ScopeContext;
using PrireNor.Render.JQuery.Trace;
using PrireNor.Organization;
using PrireNor.Web.Interfaces.Render;
using PrireNor.WFES;
using PrireNor.Organization.UserDelegate;
using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Render.JQuery.Model.Response
{
    /// <summary>
    /// Builder for review Form
    /// </summary>
    public class CaseFormResponseBuilder : AbstractFormResponseBuilder
    {
        private readonly static RenderTrace _log = new RenderTrace(typeof(CaseFormResponseBuilder));
        /// <summary>
        /// Collects the ids of work items the user reached through delegation rather than direct
        /// assignment; IsDelegateOfCurrentWorkItem fills it.
        /// </summary>
        private List<long> _delegatedWorkItemsIds = new List<long>();
        /// <summary>
        /// Set only once a requested work item id has been resolved, so later calls to
        /// GetCurrentWorkitem reuse _currentWorkitem instead of reloading it and rolling its scope
        /// back again.
        /// </summary>
        private bool _isCurrentWorkitemSet;
        /// <summary>
        /// Resolved in the constructor from the global service locator and used only for the
        /// delegation check.
        /// </summary>
        private readonly IUserDelegationManager _userDelegationManager;

        public bool EndOfCreationPhase { get; set; }

        protected CProcess Process { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="CaseFormResponseBuilder"/> class.
        /// </summary>
        /// <param name="requestInfo">The request info.</param>
        public CaseFormResponseBuilder(RequestInfo requestInfo)
            : base(requestInfo)
        {
            // The cast assumes this builder is only created for requests whose current scope
            // context is a CaseScopeContext; any other context throws here.
            Process = ((CaseScopeContext)requestInfo.RequestContext.CurrentScopeContext)
                .Process;
            // The case has just moved from Initiated to Running, meaning the creation step has
            // finished. Later, BuildForm skips the form and GetFormButtons adds no buttons.
            if (((requestInfo.RequestContext.CurrentScopeContext as CaseScopeContext).PreviousProcessState
                 == EProcessState.Initiated) && Process.ProcessState == EProcessState.Running)
            {
                EndOfCreationPhase = true;
            }
            // Delegation lookups need this manager; IsDelegateOfCurrentWorkItem calls it for every
            // work item the user is not directly assigned to.
            _userDelegationManager = ServiceLocator.GlobalLazyComponentForLegacyCode<IUserDelegationManager>.Service;

        }

        /// <summary>
        /// Creates the meta data definition
        /// </summary>
        protected override void BuildForm()
        {
            _log.LogParameters("BuildForm");
            // At the end of the creation phase no form definition is built, so the response
            // carries only the context.
            if (!EndOfCreationPhase)
            {
                base.BuildForm();
            }
        }

        /// <summary>
        /// Builds the response context.
        /// </summary>
        protected override void BuildResponseContext()
        {
            _log.LogParameters("BuildResponseContext");
            // A new scope context is sent back carrying the case id, plus the work item id when
            // one survived the checks in GetCurrentWorkitem, so the client can address the same
            // case and work item next time.
            CaseScopeContext scopeContext = new CaseScopeContext
            {
                IdCase = Process.Id
            };

            if (this._currentWorkitem != null)
            {
                scopeContext.IdWorkItem = this._currentWorkitem.Id;
            }

            this.ResponseInfo.ResponseContext.ScopeContext = scopeContext;
            // The request's XPath context is echoed on the main container, which lets the client
            // keep working at the same position in the data.
            this._mainContainer.AddProperty("xpathContext", MetadataPropertyType.COMPLEX, null).Value = RequestInfo.XPathContext;
        }

        /// <summary>
        /// Return the guid/id form
        /// </summary>
        /// <returns>
        /// Guid form
        /// </returns>
        protected override string GetGuidFormToDisplay()
        {
            _log.LogParameters("GetGuidFormToDisplay");

            string guid = null;
            if (_log.IsInfoEnabled())
            {
                _log.LogInfo("The DisplayForm (guid) will be calculated");
            }

            // Three cases: a summary request always uses the summary form, read-only; with a
            // current work item the task form or the requested form is used; without one only a
            // requested form or the global form is shown, read-only. While the process is
            // processing asynchronous executions, no guid is chosen.
            if (!IsSummary())
            {
                CWorkItem workitem = this.GetCurrentWorkitem();

                // Both work item branches require that the process is not processing asynchronous
                // executions; otherwise guid stays null.
                if (workitem != null && !Process.ProcessingAsynchExecutions)
                {
                    // Getting the guid of the task form
                    if (workitem != null && workitem.Task.Form != Guid.Empty)
                    {
                        guid = workitem.Task.Form.ToString();
                    }

                    // If a form id was requested then it will be
                    // taken from the query
                    if (RequestInfo.IdFormRequested != null)
                    {
                        // An explicitly requested form id overrides the task's own form.
                        guid = RequestInfo.IdFormRequested;
                    }

                    // Activate the work item only if we have no context into workitem form
                    if (RequestInfo.XPathContext == null || RequestInfo.XPathContext.Length == 0)
                    {
                        // Activation is skipped when an XPath context is present, meaning the
                        // request targets a part inside an already open work item form.
                        workitem.activateWorkItem(false);
                    }
                    if (workitem != null && !string.IsNullOrEmpty(guid))
                    {
                        if (_log.IsInfoEnabled())
                        {
                            _log.LogInfo("The ResponseBuilder will use the form: " + guid);
                        }
                    }
                    else
                    {
                        if (_log.IsInfoEnabled())
                        {
                            _log.LogInfo("The PageBuilder will use a GlobalForm with a workitem");
                        }

                        // Getting the parent global form guid
                        if (workitem.Task.TaskType != ETaskType.Form)
                        {
                            // When the task has no form and none was requested, the global form is
                            // used instead, except for Form tasks, which keep a null guid.
                            guid = this.GetGlobalFormGuid(workitem);
                        }
                    }
                }
                else if (workitem == null && !Process.ProcessingAsynchExecutions)
                {
                    // If a form id was requested then it will be
                    // taken from the query
                    if (RequestInfo.IdFormRequested != null)
                    {
                        guid = RequestInfo.IdFormRequested;
                        RequestInfo.DisplayFormAsReadOnly = true;
                    }
                    else
                    {
                        // If the action is not NEXT or TRYNEXT then
                        // we will use Global Form
                        if (RequestInfo.Action != Actions.NEXT && RequestInfo.Action != Actions.TRYNEXT || Process.ProcessState == EProcessState.CancelledByException)
                        {
                            // This reads as (not NEXT and not TRYNEXT) or cancelled by exception.
                            // After a NEXT or TRYNEXT on a running case with no open work item,
                            // guid stays null, unless the process was cancelled by exception.
                            if (_log.IsInfoEnabled())
                            {
                                _log.LogInfo("The PageBuilder will use a GlobalForm without a workitem");
                            }
                            guid = GetGlobalFormGuid(null);
                        }
                    }

                    RequestInfo.DisplayFormAsReadOnly = true;
                }
            }
            else
            {
                // A summary request ignores work items and any requested form id.
                guid = GetGlobalFormGuid(null);
                RequestInfo.DisplayFormAsReadOnly = true;
            }

            return guid;
        }

        /// <summary>
        /// Determines whether [is summary].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if [is summary]; otherwise, <c>false</c>.
        /// </returns>
        protected bool IsSummary()
        {
            return RequestInfo.SummaryFormRequested;
        }

        /// <summary>
        /// Determines whether [is work item open] [the specified workitem].
        /// </summary>
        /// <param name="workitem">The workitem.</param>
        /// <returns></returns>
        static private bool IsWorkItemOpen(CWorkItem workitem)
        {
            _log.LogParameters("IsWorkItemOpen", workitem);
            // Only Active and Suspended count as open; a null work item counts as closed.
            bool isWorkitemOpen = workitem != null && (workitem.WorkItemState == EWorkItemState.Active || workitem.WorkItemState == EWorkItemState.Suspended);
            _log.LogReturnValue("IsWorkItemOpen", isWorkitemOpen);
            return isWorkitemOpen;
        }

        /// <summary>
        /// Determines whether [is current user in workitem] [the specified workitem].
        /// </summary>
        /// <param name="workitem">The workitem.</param>
        /// <param name="idUser">The user id.</param>
        /// <returns></returns>
        static private bool IsCurrentUserInWorkitem(CWorkItem workitem, int idUser)
        {
            _log.LogParameters("IsCurrentUserInWorkitem", workitem, idUser);
            // Matches only on direct assignment by user id; delegation is checked by the overload
            // below.
            foreach (CUser currentUser in workitem.Assignees)
            {
                if (currentUser.Id == idUser)
                {
                    return true;
                }
            }
            return false;
        }

        private bool IsCurrentUserInWorkitem(CWorkItem workitem, PrireNor.Authentication.CCredential user)
        {
            _log.LogParameters("IsCurrentUserInWorkitem", workitem, user);
            bool isCurrentUser = IsCurrentUserInWorkitem(workitem, user.UserId);
            // The delegation lookup runs only when the user is not already a direct assignee.
            if (!isCurrentUser && IsDelegateOfCurrentWorkItem(workitem, user))
            {
                isCurrentUser = true;
            }
            _log.LogReturnValue("IsCurrentUserInWorkitem", isCurrentUser);
            return isCurrentUser;
        }

        public bool IsDelegateOfCurrentWorkItem(CWorkItem workitem, PrireNor.Authentication.CCredential credential)
        {
            _log.LogParameters("IsDelegateOfCurrentWorkItem", workitem, credential);
            // Gets the users who delegated to this user for the workflow class of the work item's
            // process. The user counts as a delegate when any of them is an assignee.
            List<int> delegators = _userDelegationManager.GetUsersDelegatedByUser(credential.UserId, workitem.Process.ProcessDefinition.WorkflowClassId);
            bool isDelegatedByCurrentUser = false;
            foreach (int idDelegator in delegators)
            {
                if(IsCurrentUserInWorkitem(workitem,idDelegator))
                {
                    // Runs once per matching delegator, so the same work item id can be added more
                    // than once.
                    _delegatedWorkItemsIds.Add(workitem.Id);
                    isDelegatedByCurrentUser = true;
                }
            }
            _log.LogReturnValue("IsDelegateOfCurrentWorkItem", isDelegatedByCurrentUser);
            return isDelegatedByCurrentUser;
        }

        /// <summary>
        /// Gets the current workitem.
        /// </summary>
        /// <returns></returns>
        protected CWorkItem GetCurrentWorkitem()
        {
            _log.LogParameters("GetCurrentWorkitem");

            if (!_isCurrentWorkitemSet)
            {
                if (_log.IsInfoEnabled())
                {
                    _log.LogInfo("The CurrentWorkitem will be calculated");
                }

                CaseScopeContext channeledScope = (CaseScopeContext)RequestInfo.RequestContext.CurrentScopeContext;
                // Without a requested work item id, _currentWorkitem is left as it is and the flag
                // stays false, so the lookup is attempted again on the next call.
                if (channeledScope.IdWorkItem.HasValue)
                {
                    var credential = RequestInfo.Credential;
                    _currentWorkitem = Process.getWorkItemById(channeledScope.IdWorkItem.Value);

                    // A work item that is closed, or whose process is closed, is dropped, so no
                    // buttons are offered and the global form is shown read-only instead.
                    if (!IsWorkItemOpen(_currentWorkitem) || !IsProcessOpen())
                    {
                        _currentWorkitem = null;
                    }

                    if(_currentWorkitem != null && !IsCurrentUserInWorkitem(_currentWorkitem,credential))
                    {
                        _currentWorkitem = null;
                    }

                    _isCurrentWorkitemSet = true;
                }

                // A fresh LOADFORM of a whole work item form (no XPath context) discards
                // uncommitted changes in the work item scope, so the form opens from stored data.
                if (RequestInfo.Action == Actions.LOADFORM)
                {
                    if (string.IsNullOrEmpty(RequestInfo.XPathContext))
                    {
                        if (_currentWorkitem != null)
                        {
                            _currentWorkitem.Scope.RollBackAll();
                        }
                    }
                }
                if (_currentWorkitem != null && _log.IsInfoEnabled())
                {
                    _log.LogInfo(string.Format("The selected CurrentWorkitem is {0}", _currentWorkitem.Id));
                }
            }
            _log.LogReturnValue("GetCurrentWorkitem", this._currentWorkitem);
            return this._currentWorkitem;
        }

        /// <summary>
        /// Determines whether the process is open.
        /// </summary>
        /// <returns></returns>
        protected bool IsProcessOpen()
        {
            _log.LogParameters("IsProcessOpen");
            // The process counts as closed when it is Completed, CancelledByException or Aborted,
            // or when there is no process.
            bool isProcessOpen = Process != null && Process.ProcessState != EProcessState.Completed
                && Process.ProcessState != EProcessState.Completed && Process.ProcessState != EProcessState.CancelledByException && Process.ProcessState != EProcessState.Aborted;
            _log.LogReturnValue("IsProcessOpen", isProcessOpen);
            return isProcessOpen;
        }

        /// <summary>
        /// Gets the global form i.
        /// </summary>
        /// <param name="workitem">The workitem.</param>
        /// <returns>Global form guid</returns>
        ///
        /// If the user request to view a summary of the process,
        /// this method will response with the definition of the summary form
        protected string GetGlobalFormGuid(CWorkItem workitem)
        {
            _log.LogParameters("GetGlobalFormGuid", new object[] { workitem });
            // The summary form replaces the global form whenever a summary was requested.
            Guid globalFormGuid = (this.IsSummary() == false) ? this.Process.ProcessDefinition.GlobalForm :
                                    this.Process.ProcessDefinition.SummaryForm;

            if (globalFormGuid == Guid.Empty)
            {
                // Returns before setting the read-only flag, so a missing global form leaves
                // DisplayFormAsReadOnly unchanged.
                return null;
            }

            string guid = globalFormGuid.ToString();

            RequestInfo.DisplayFormAsReadOnly = true;
            _log.LogReturnValue("GetGlobalFormGuid", guid);
            return guid;
        }

        protected override List<ButtonType> GetFormButtons()
        {
            _log.LogParameters("GetFormButtons");

            var buttons = new List<ButtonType>();

            // Summary views and the end of the creation phase get no buttons at all.
            if (!EndOfCreationPhase && !this.IsSummary())
            {
                CWorkItem workitem = this.GetCurrentWorkitem();
                if (Process.ProcessingAsynchExecutions)
                    return buttons;

                // Buttons need a current work item the user may act on. Example: a process with Id
                // 5 in state Initiated that allows back gets BACK then NEXT; in state Running it
                // gets SAVE then NEXT; Id 0 gets only NEXT.
                if (workitem != null)
                {
                    if (Process.Id > 0)
                    {
                        if (Process.ProcessState == EProcessState.Initiated)
                        {
                            if (Process.AllowsBack)
                            {
                                buttons.Add(ButtonType.BACK);
                            }
                        }
                        else
                        {
                            buttons.Add(ButtonType.SAVE);
                        }
                    }
                    buttons.Add(ButtonType.NEXT);
                }
            }

            return buttons;
        }

        protected override IScopeable GetCurrentScope()
        {
            // Uses the case-wide scope when no work item is current, so data binding falls back to
            // process-level data.
            if (_currentWorkitem == null)
            {
                return Process.caseScope;
            }
            return _currentWorkitem.Scope;
        }
    }
}
