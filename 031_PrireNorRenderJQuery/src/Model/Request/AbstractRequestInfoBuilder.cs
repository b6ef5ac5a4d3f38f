using PrireNor.Authentication;
using PrireNor.Cache;
using PrireNor.Configuration;
using PrireNor.Defs.Validations.Runtime;
using PrireNor.Organization;
using PrireNor.Organization.UserDelegate;
using PrireNor.PAL;
using PrireNor.PAL.XPath;
using PrireNor.Render.JQuery.Model.Data;
using PrireNor.Render.JQuery.Model.Request.Context;
using PrireNor.Render.JQuery.Model.Request.Context.ScopeContext;
using PrireNor.Render.JQuery.Model.Response.Context;
using PrireNor.Render.JQuery.Trace;
using PrireNor.Render.JQuery.View;
using PrireNor.WFES;
using PrireNor.WFES.ProcessEngine.Assignations;
using PrireNor.WFES.ProcessEngine.PlanBoard;
using Prirenor.Injection;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Render.JQuery.Model.Request
{
    /// <summary>
    /// Abstract class used to build the request info object, this class can be inherited by strategies specific 
    /// to create the request object, the most common implementation can be instance of RequestInfoStrategy class
    /// </summary>
    public abstract class AbstractRequestInfoBuilder
    {

        /// <summary>
        /// The trace strategy.
        /// </summary>
        private static RenderTrace _log = new RenderTrace(typeof(AbstractRequestInfoBuilder));

        /// <summary>
        /// Request info object Values
        /// </summary>
        private RequestInfo _requestInfo;

        /// <summary>
        /// Request action
        /// </summary>
        private Actions _action;

        /// <summary>
        /// Request context values
        /// </summary>
        protected Dictionary<string, object> _contextValues;

        /// <summary>
        /// Data results
        /// </summary>
        protected List<PrireNor.Render.JQuery.Model.Data.IValueTO> _data;

        /// <summary>
        /// Context type
        /// </summary>
        private ContextType _contextType;

        /// <summary>
        /// Previous context type
        /// </summary>
        private ResponseContext _previousContext;

        /// <summary>
        /// User delegates
        /// </summary>
        private IUserDelegationManager _userDelegationManager;

        /// <summary>
        /// Gets the <see cref="Actions" />
        /// </summary>
        public Actions Action
        {
            get
            {
                return _action;
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="Request.RequestInfo" />
        /// </summary>
        public RequestInfo RequestInfo
        {
            get
            {
                return _requestInfo;
            }

            set
            {
                _requestInfo = value;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AbstractRequestInfoBuilder"/> class.
        /// </summary>
        /// <param name="type">Type of the context</param>
        /// <param name="action">Requested action</param>
        public AbstractRequestInfoBuilder(ContextType type, Actions action)
        {
            _contextType = type;
            _action = action;
            _userDelegationManager = new UserDelegationManager();
        }

        /// <summary>
        /// Build common properties in the request info object
        /// </summary>
        protected void BuildCommon(CCredential credential = null)
        {
            // Runs inside Build after the request info exists and before the scope context is
            // built, so every subclass sees these common values already set when its own
            // BuildRequestInfo runs.
            _log.LogParameters(nameof(BuildCommon));

            // Build data object
            this.RequestInfo.RequestData = _data;
            this.RequestInfo.Action = _action;

            // Set up properties of the context values
            if (_contextValues.ContainsKey("h_requestedDescription"))
            {
                // A later "h_idform" value overwrites this form id, since that key is read further
                // down.
                this.RequestInfo.IdFormRequested = ((FormDescription)_contextValues["h_requestedDescription"]).FormGuid;
            }

            // These keys are lowercased before lookup, so the dictionary must hold them in lower
            // case; a camel-cased key would never match here.
            if (_contextValues.ContainsKey("h_summaryForm".ToLower()))
            {
                this.RequestInfo.SummaryFormRequested = Convert.ToBoolean(_contextValues["h_summaryForm".ToLower()]);
            }

            if (_contextValues.ContainsKey("h_printForm".ToLower()))
            {
                this.RequestInfo.PrintFormRequested = Convert.ToBoolean(_contextValues["h_printForm".ToLower()]);
            }

            if (_contextValues.ContainsKey("h_xpathContext".ToLower()))
            {
                this.RequestInfo.XPathContext = (string)_contextValues["h_xpathContext".ToLower()];
            }

            if (_contextValues.ContainsKey("h_recordXPath".ToLower()))
            {
                // The record xpath is appended to whatever context xpath was set just above, so
                // this step must stay after the "h_xpathContext" read.
                this.RequestInfo.XPathContext = XPathUtil.ConcatXPath(this.RequestInfo.XPathContext, (string)_contextValues["h_recordXPath".ToLower()]);
            }

            if (_contextValues.ContainsKey("ServerValidationList"))
            {
                this.RequestInfo.ServerValidations = (List<RuntimeGridValidation>)_contextValues["ServerValidationList"];
            }

            if (_contextValues.ContainsKey("FormValidationGuid"))
            {
                this.RequestInfo.FormValidation = (string)_contextValues["FormValidationGuid"];
            }

            if (_contextValues.ContainsKey("h_idform"))
            {
                this.RequestInfo.IdFormRequested = _contextValues["h_idform"].ToString();
            }

            // Read-only can only be switched on, never back off: each later check runs only while
            // the flag is still false. The explicit flags come first, so the engine lookup in
            // IsEnabledReadOnlyMode is skipped when they already set read-only.
            if (_contextValues.ContainsKey("h_displayformasreadonly"))
            {
                this.RequestInfo.DisplayFormAsReadOnly = Convert.ToBoolean(_contextValues["h_displayformasreadonly"]);
            }
            if (!this.RequestInfo.DisplayFormAsReadOnly && _contextValues.ContainsKey("h_readonlyform"))
            {
                this.RequestInfo.DisplayFormAsReadOnly = Convert.ToBoolean(_contextValues["h_readonlyform"]);
            }
            if (!this.RequestInfo.DisplayFormAsReadOnly && IsEnabledReadOnlyMode(credential))
            {
                this.RequestInfo.DisplayFormAsReadOnly = true;
            }

        }

        /// <summary>
        /// Determines whether [Is enabled read only mode] [the specified credential].
        /// </summary>
        /// <param name="credential">The credential.</param>
        /// <returns></returns>
        private bool IsEnabledReadOnlyMode(CCredential credential)
        {
            if (credential == null)
            {
                return false;
            }
            try
            {
                var prirenorConfiguration = ServiceLocator.GlobalLazyComponentForLegacyCode<IConfigurationManager>.Service;
                bool isMethodAssignationEveryOne = false;
                bool workItemMenuOpenedByCurrentAssigned = false;
                var enableReadOnlyModeForAssignationTypeEveryone = prirenorConfiguration.GetBusinessParams().EnableReadOnlyModeForAssignationTypeEveryone;
                if (enableReadOnlyModeForAssignationTypeEveryone)
                {
                    // A missing "h_idworkitem" becomes 0 and is still passed to getWorkItemById;
                    // only a missing or zero case id skips the lookup.
                    var workitemId = _contextValues.ContainsKey("h_idworkitem") ? Convert.ToInt64(_contextValues["h_idworkitem"]) : 0;
                    var caseId = _contextValues.ContainsKey("h_idcase") ? Convert.ToInt32(_contextValues["h_idcase"]) : 0;
                    if (caseId != 0)
                    {
                        var workItem = CProcessManager.getProcessInstance(credential, caseId).getWorkItemById(workitemId);

                        isMethodAssignationEveryOne = IsMethodAssignationEveryOne(workItem);
                        workItemMenuOpenedByCurrentAssigned = ValidateCurrentUserIsCurrentAssignee(workItem, credential.UserId);
                    }
                }
                return isMethodAssignationEveryOne && enableReadOnlyModeForAssignationTypeEveryone && !workItemMenuOpenedByCurrentAssigned;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns false for a null work item or when no assignation rules or preconditions are
        /// found. One Everyone precondition among several is enough to return true.
        /// </summary>
        public bool IsMethodAssignationEveryOne(PrireNor.WFES.CWorkItem workItem)
        {
            var assignationManager = ServiceLocator.GlobalLazyComponentForLegacyCode<IAssignationManager>.Service;
            bool isMethodAssignationEveryOne = false;
            if (workItem != null)
            {
                var assignationRules = assignationManager.GetAssignationRules(((PrireNor.Defs.WFES.CTaskVO)workItem.Task).Guid);
                if (assignationRules?.Preconditions != null)
                {
                    isMethodAssignationEveryOne = assignationRules.Preconditions.Any(precondition => precondition.Method == Prirenor.Metadata.ProcessEngine.Assignations.AssignationMethod.Everyone);
                }
            }
            return isMethodAssignationEveryOne;
        }

        /// <summary>
        /// Only a work item with exactly one assignee can count as opened by its assignee. With two
        /// or more assignees this returns false, so the read-only rule can still apply.
        /// </summary>
        private bool ValidateCurrentUserIsCurrentAssignee(CWorkItem workItem, int idUser)
        {
            bool userIsAssignee = false;

            userIsAssignee = workItem?.Assignees.Count == 1
                        && ((CUser)workItem?.Assignees[0]).Id == idUser;

            if (!userIsAssignee && workItem != null && workItem?.Assignees.Count == 1)
            {
                userIsAssignee = UserIsDelegatedByAnyAssignee(idUser, workItem.Assignees);
            }
            return userIsAssignee;
        }

        /// <summary>
        /// The list holds users who delegate to idUser. The second argument is passed as 0 as it
        /// stands.
        /// </summary>
        private bool UserIsDelegatedByAnyAssignee(int idUser, ArrayList assignees)
        {
            List<int> users = _userDelegationManager.GetUsersWhoDelegateToUser(idUser, 0);

            foreach (CUser user in assignees)
            {
                if (users.Contains(user.Id))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Create request info object
        /// </summary>
        /// <param name="credential">Credential of the user logged</param>
        protected virtual void CreateRequestInfo(CCredential credential)
        {
            _log.LogParameters(nameof(CreateRequestInfo));
            _requestInfo = new RequestInfo(credential);
        }

        /// <summary>
        /// Set up context values, previous context, additional data and credential
        /// </summary>
        /// <param name="contextValues">Context values</param>
        /// <param name="previousContext">Previous context</param>
        /// <param name="data">Collection of results from previous call</param>
        /// <param name="credential">credential of the user logged</param>
        public void Build(Dictionary<string, object> contextValues, ResponseContext previousContext, List<IValueTO> data, CCredential credential)
        {
            _log.LogParameters(nameof(Build), contextValues, previousContext, data, credential);
            _contextValues = contextValues;
            _data = data;
            _previousContext = previousContext;

            this.CreateRequestInfo(credential);

            this.BuildCommon(credential);
            this.BuildContext();
            this.BuildRequestInfo();
            /// Get the parent idProcess
            if (_requestInfo.Action == Actions.REFRESH && previousContext.ScopeContext is StartScopeContext)
            {
                ((RefreshControlRequestInfo)_requestInfo).IdProcess = ((StartScopeContext)previousContext.ScopeContext).IdProcess;
            }
        }

        /// <summary>
        /// Build context information
        /// </summary>
        protected void BuildContext()
        {
            _log.LogParameters(nameof(BuildContext));
            // Create the credential to be set up in the engine, we assume it.
            if (this._requestInfo.Credential != null)
            {
                CCacheManager.OperationCache.PushState("CURRENT_CREDENTIAL", _requestInfo.Credential);
            }

            // Create the new scope context
            Context.ScopeContext.ScopeContext oPreviousScopeContext = null;
            if (_previousContext != null)
                oPreviousScopeContext = _previousContext.ScopeContext;

            //Create context handler instance through Factory Method
            AbstractScopeContextBuilder oScopeContext = ScopeContextBuilderFactory.GetContext(_contextType, _action, oPreviousScopeContext, _contextValues);
            oScopeContext.Build();

            // Asking for context values
            RequestContext oRequestContext = new RequestContext(_contextValues, oScopeContext.ScopeContext);

            /// Set the current scope context
            oRequestContext.CurrentScopeContext = oScopeContext.ScopeContext;

            // If we have previous context, we need to merge both context
            if (oPreviousScopeContext != null)
            {
                // Asking about current workitem scope
                if (oPreviousScopeContext is CaseScopeContext)
                {
                    CaseScopeContext scopeContext = (CaseScopeContext)oPreviousScopeContext;
                    if (scopeContext.Workitem != null)
                    {
                        IScopeable oCurrentScope = PlanHelper.IsActivityPlan(scopeContext.Workitem) ? ScopeableFactory.GetScopeable(scopeContext.Workitem.Process, scopeContext.Workitem) : scopeContext.Workitem.Scope;
                        if (oCurrentScope != null)
                        {
                            CCacheManager.OperationCache.PushState("CURRENT_WORKITEMSCOPE", oCurrentScope);
                        }
                    }
                }
            }

            // Set up request context done
            this._requestInfo.RequestContext = oRequestContext;
        }

        /// <summary>
        /// Build request info object elements
        /// </summary>
        protected abstract void BuildRequestInfo();
    }
}
