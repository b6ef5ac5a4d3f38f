/*
 * Holds the context for starting a process and builds it per request. It carries the entity GUID,
 * the process class id, the parent scope id and the current scope. The scope object is not
 * serialized but its id is, so the getter reloads the scope from the scope manager.
 * StartScopeContextBuilder.Build first copies everything from a previous start context. Request
 * values then override it: an entity GUID, a process class id looked up from a case id, and a
 * parent case id.
 */
using System;
using System.Collections.Generic;
using PrireNor.PAL;
using PrireNor.Render.JQuery.ExceptionManagement;
using PrireNor.WFES;
using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Render.JQuery.Model.Request.Context.ScopeContext
{
    /// <summary>
    /// Represent the context save by the process
    /// </summary>
    [Serializable]
    public class StartScopeContext : ScopeContext
    {
        /// <summary>
        /// Gets or sets the guidEntity.
        /// </summary>
        /// <value>The guidEntity.</value>
        public Guid GuidEntity { get; set; }

        /// <summary>
        /// Gets or sets the IdProcess.
        /// </summary>
        /// <value>The IdProcess.</value>
        public int IdProcess { get; set; }

        /// <summary>
        /// Gets or sets the currentScope
        /// </summary>
        /// <value>The currentScope.</value>
        [NonSerialized]
        private IScopeable _scope;
        /// <summary>
        /// Null until a scope is set; assigning null keeps the last id, so a later read can reload
        /// that scope.
        /// </summary>
        private long? _idScope;
        public override IScopeable CurrentScope
        {
            get
            {
                // Lazy reload; the loaded scope is cached, so only the first read queries the
                // scope manager.
                if (_scope == null && _idScope.HasValue) 
                {
                    _scope = ServiceLocator.GlobalLazyComponentForLegacyCode<IScopeManager>.Service.getScope(_idScope.Value);
                }

                return _scope;
            }

            set
            {
                _scope = value;

                if (_scope != null)
                {
                    _idScope = _scope.Id;
                }
            }
        }

        /// <summary>
        ///  Gets or sets the workItem
        /// </summary>
        /// <value>The WorkItems.</value>
        public override CWorkItem Workitem
        {
            // Start contexts have no work item: reading gives null and setting throws.
            get { return null; }
            set { throw new IllegalArgumentException("Invalid Scope Context"); }
        }

        /// <summary>
        /// Gets or sets the idParentScope.
        /// </summary>
        /// <value>The idParentScope.</value>
        public int IdParentScope { get; set; }
    }


    /// <summary>
    /// Build a Start scope Context
    /// </summary>
    public class StartScopeContextBuilder : AbstractScopeContextBuilder
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StartScopeContextBuilder"/> class.
        /// </summary>
        /// <param name="action">The action.</param>
        /// <param name="previousContext">The previous context.</param>
        /// <param name="contextValues">The context values.</param>
        public StartScopeContextBuilder(Actions action, ScopeContext previousContext,
                                       Dictionary<string, object> contextValues) :
                                           base(action, previousContext, contextValues)
        {
            ScopeContext = new StartScopeContext();
        }

        /// <summary>
        /// Build this instance.
        /// </summary>
        public override void Build()
        {
            var context = ScopeContext as StartScopeContext;
            // Only a previous start context is copied; any other kind is ignored and the fresh
            // context keeps its defaults.
            if (PreviousScopeContext != null)
            {
                var startScopeContext = PreviousScopeContext as StartScopeContext;
                if (startScopeContext != null)
                {
                        // Reading the previous CurrentScope may reload it from its id, and setting
                        // it here also records that id in the new context.
                        context.CurrentScope = startScopeContext.CurrentScope;
                        context.GuidEntity = startScopeContext.GuidEntity;
                        context.IdProcess = startScopeContext.IdProcess;
                        context.DataContext = startScopeContext.DataContext;
                }
            }

            // If we are working with a entity scope. This will override the data from the previous context
            // Get the Entity Name
            if (_contextValues.ContainsKey("h_guidentity"))
            {
                // Guid.Parse throws on text that is not a GUID.
                context.GuidEntity = Guid.Parse(Convert.ToString(_contextValues["h_guidentity"]));
            }

            // The process class is derived from the case only when the request names no process.
            // The case id gives the class GUID, and that GUID gives the numeric class id stored in
            // IdProcess.
            if (_contextValues.ContainsKey("h_idcase") && !_contextValues.ContainsKey("h_idprocess")
                && !_contextValues.ContainsKey("h_guidprocess"))
            {
                string guidProcess = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.WFES.ProcessEngine.IProcessEngineManager>.Service.GetGuidWfClass(Convert.ToInt32(_contextValues["h_idcase"])).ToString();
                context.IdProcess = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.WFES.ProcessEngine.IProcessEngineManager>.Service.GetIdWfClass(new Guid(guidProcess));
            }

            // Get the parent case
            if (_contextValues.ContainsKey("h_idparentcase"))
            {
                // The parent case id is stored as the parent scope id; Convert.ToInt32 throws on
                // non-numeric text.
                context.IdParentScope = Convert.ToInt32(_contextValues["h_idparentcase"]);
            }
        }
    }

}
