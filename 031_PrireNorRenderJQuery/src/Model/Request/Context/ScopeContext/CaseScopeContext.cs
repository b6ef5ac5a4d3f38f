/*
 * Holds the workflow case and work item a request runs in, and builds that holder per request.
 * Only the ids and the scope id survive serialization; the process, work item and scope objects
 * are non-serialized and are reloaded from those ids on first access.
 * CaseScopeContextBuilder.Build copies the ids from a previous case context. On a form load it
 * then overrides them from the request values h_idcase and h_idworkitem, rejecting non-numeric
 * text and treating a present but blank value as an expired session.
 */
using System;
using System.Collections.Generic;
using PrireNor.Authentication;
using PrireNor.Defs;
using PrireNor.EntityManager;
using PrireNor.PAL;
using PrireNor.Render.JQuery.ExceptionManagement;
using PrireNor.WFES;
using PrireNor.WFES.ProcessEngine.PlanBoard;
using Prirenor.Injection;
using PrireNor.Render.JQuery.Trace;
using PrireNor.Render.JQuery.View;
using PrireNor.Render.JQuery.Facade;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Render.JQuery.Model.Request.Context.ScopeContext
{
    /// <summary>
    /// Case scope Context
    /// </summary>
    [Serializable]
    public class CaseScopeContext : ScopeContext
    {
        /// <summary>
        /// Workflow Id Case
        /// </summary>
        /// <value>The id case.</value>
        private int? _idCase;

        /// <summary>
        /// Kept next to the case id so the work item can be fetched again once the non-serialized
        /// work item object is gone.
        /// </summary>
        private long? _idWorkItem;

        /// <summary>
        /// Wokflow Case instance
        /// </summary>
        /// <value>The case.</value>
        [NonSerialized]
        private CProcess _process;

        /// <summary>
        /// Wokflow workitem instance
        /// </summary>
        /// <value>The workitem.</value>
        [NonSerialized]
        private CWorkItem _workitem;

        /// <summary>
        /// Record the process state before do the operation after rendering
        /// </summary>
        private EProcessState _previousProcessState;

        /// <summary>
        /// Gets or sets PreviousProcessState
        /// </summary>
        /// <value>The previous process state.</value>
        public EProcessState PreviousProcessState
        {
            get { return _previousProcessState; }
            set { _previousProcessState = value; }
        }

        /// <summary>
        /// Gets or sets the id case.
        /// </summary>
        /// <value>The id case.</value>
        public int? IdCase
        {
            get { return _idCase; }

            set { _idCase = value; }
        }

        /// <summary>
        /// Gets or sets the id work item.
        /// </summary>
        /// <value>The id work item.</value>
        public long? IdWorkItem
        {
            get { return _idWorkItem; }

            set { _idWorkItem = value; }
        }

        /// <summary>
        /// Gets or sets the case.
        /// </summary>
        /// <value>The case.</value>
        public CProcess Process
        {
            get
            {
                // Lazy load: the process is cached in the field after the first query, and with no
                // case id the getter returns null.
                if (_process == null && _idCase.HasValue) // If workflow not instanciated but a Case is defined
                {
                    _process = CProcessManager.getProcessInstance(null, _idCase.Value);
                }

                return _process;
            }

            set { _process = value; }
        }

        /// <summary>
        /// Gets or sets the currentScope
        /// </summary>
        /// <value>The currentScope.</value>
        [NonSerialized]
        private IScopeable _currentScope;
        /// <summary>
        /// Scope id kept so the scope can be reloaded after deserialization; zero means no scope
        /// has been set.
        /// </summary>
        private long _idScope = 0;
        public override IScopeable CurrentScope
        {
            get { return GetCurrentScope(); }

            set
            {
                _currentScope = value;
                // Assigning null clears the object but keeps the last scope id, so GetCurrentScope
                // can reload that scope from the id.
                if (_currentScope != null)
                {
                    _idScope = _currentScope.Id;
                }
            }
        }

        /// <summary>
        ///  Gets or sets the workItem
        /// </summary>
        /// <value>The WorkItems.</value>
        public override CWorkItem Workitem
        {
            get
            {
                // Reloading needs both ids and the credential of an already loaded process; the
                // fetched work item is returned directly and not assigned to _workitem.
                if (_workitem == null && _idWorkItem.HasValue && _idCase.HasValue)
                {
                    // This reads _process, not Process, so no lazy load of the process happens
                    // here; if it is not loaded yet, the ArgumentNullException below is thrown.
                    if (_process != null && _process.WorkingCredential != null)
                    {
                        return WFEFacade.GetInstance().GetWorkItem(_process.WorkingCredential, _idCase.Value, _idWorkItem.Value);
                    }
                    else
                    {
                        throw new ArgumentNullException("there is no credential related to this scope, it can not be initialized");
                    }
                }

                return _workitem;
            }

            set { _workitem = value; }
        }

        /// <summary>
        /// Gets the current scope according the activity.
        /// </summary>
        /// <returns></returns>
        private IScopeable GetCurrentScope()
        {
            IScopeable scope;

            // Order of checks: a scope id without a loaded scope reloads from the scope manager
            // first, then a loaded work item decides, and otherwise the case process's own scope
            // is used, falling back to the stored scope.
            if (_currentScope == null && _idScope != 0)
            {
                scope = ServiceLocator.GlobalLazyComponentForLegacyCode<IScopeManager>.Service.getScope(_idScope);
            }
            else if (_workitem != null)
            {
                // For an activity-plan work item the stored scope is kept; for any other work item
                // the scope comes from the work item itself.
                scope = PlanHelper.IsActivityPlan(_workitem) ? _currentScope : Workitem.Scope;
            }
            else
            {
                if (Process == null)
                {
                    scope = _currentScope;
                }
                else
                {
                    // Reading Process here may load the process from the case id.
                    scope = Process.caseScope ?? _currentScope;
                }
            }
            return scope;
        }
    }

    /// <summary>
    /// Build a Case scope Context
    /// </summary>
    public class CaseScopeContextBuilder : AbstractScopeContextBuilder
    {
        private static RenderTrace _log = new RenderTrace(typeof(CaseScopeContextBuilder));

        /// <summary>
        /// Initializes a new instance of the <see cref="CaseScopeContextBuilder"/> class.
        /// </summary>
        /// <param name="action">The action.</param>
        /// <param name="previousContext">The previous context.</param>
        /// <param name="contextValues">The context values.</param>
        public CaseScopeContextBuilder(Actions action, ScopeContext previousContext,
                                       Dictionary<string, object> contextValues) :
                                           base(action, previousContext, contextValues)
        {
            // The empty context is created up front so Build can fill it and callers can read it
            // afterwards through ScopeContext.
            ScopeContext = new CaseScopeContext();
        }

        /// <summary>
        /// Build this instance.
        /// </summary>
        public override void Build()
        {
            _log.LogParameters("build");
            var context = ScopeContext as CaseScopeContext;

            // Only a form load reads ids from the request; every other action just carries the
            // previous case context forward.
            if (_action == Actions.LOADFORM)
            {
                /// Copy from the previous context
                if (_previousScopeContext is CaseScopeContext)
                {
                    // Request values read below override these copied ids when present.
                    context.IdCase = (_previousScopeContext as CaseScopeContext).IdCase;
                    context.IdWorkItem = (_previousScopeContext as CaseScopeContext).IdWorkItem;
                }

                // Get the Case Id
                if (_contextValues.ContainsKey("h_idcase"))
                {
                    // Example: "42" sets IdCase to 42, "abc" throws ArgumentException, and an
                    // empty or all-space value ends in the session-expired exception.
                    string tempValue = _contextValues["h_idcase"].ToString().Trim();
                    if (!string.IsNullOrEmpty(tempValue))
                    {
                        int test;
                        // TryParse only validates the trimmed text; the stored value is converted
                        // from the request entry on the next step.
                        if (!int.TryParse(tempValue, out test))
                        {
                            throw new ArgumentException("Invalid Case Id '" + tempValue + "'");
                            
                        }

                        context.IdCase = Convert.ToInt32(_contextValues["h_idcase"]);

                        
                    }
                    else
                    {
                        // A key present with a blank value is treated as an expired session, not
                        // as a request without a case.
                        ViewUtil.ThrowSessionExpiredException();
                    }
                }

                // Get the workItem Id
                if (_contextValues.ContainsKey("h_idworkitem"))
                {
                    // Same rules as the case id, but parsed as a 64-bit value, e.g. "9000000000"
                    // is accepted here though it would not fit an int.
                    string tempValue = _contextValues["h_idworkitem"].ToString().Trim();

                    if (!string.IsNullOrEmpty(tempValue))
                    {
                        long test;
                        if (!long.TryParse(tempValue, out test))
                        {
                            throw new ArgumentException("Invalid Workitem Id '" + tempValue + "'");
                        }

                        context.IdWorkItem = Convert.ToInt64(_contextValues["h_idworkitem"]);
                    }
                    else
                    {
                        ViewUtil.ThrowSessionExpiredException();
                    } 
                    
                   
                }

            }
            else
            {
                // If the previous context is of another kind or null, both ids stay null.
                var previousContext = _previousScopeContext as CaseScopeContext;
                if (previousContext != null)
                {
                    context.IdCase = (previousContext).IdCase;
                    context.IdWorkItem = (previousContext).IdWorkItem;
                }
            }
        }
    }
}
