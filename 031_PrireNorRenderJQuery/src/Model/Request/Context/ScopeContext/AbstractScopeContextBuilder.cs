/*
 * Base for builders that create a scope context for a request. The constructor stores the action,
 * the context from the previous request and the request's key/value pairs. Each subclass
 * constructor assigns a fresh context to ScopeContext, and Build then fills it from these inputs,
 * so Build must run before ScopeContext is read as complete.
 */
using System.Collections.Generic;

namespace PrireNor.Render.JQuery.Model.Request.Context.ScopeContext
{
    /// <summary>
    /// Abstract scope context builder
    /// </summary>
    public abstract class AbstractScopeContextBuilder
    {
        private ScopeContext _scopeContext;
        protected Dictionary<string, object> _contextValues;
        protected ScopeContext _previousScopeContext;
        protected Actions _action;

        /// <summary>
        /// Build the scope
        /// </summary>
        public abstract void Build();


        /// <summary>
        /// Gets the previous scope context.
        /// </summary>
        /// <value>The previous context.</value>
        protected ScopeContext PreviousScopeContext
        {
            get { return _previousScopeContext; }
        }

        /// <summary>
        /// Gets or sets the scope context.
        /// </summary>
        /// <value>The scope context.</value>
        public ScopeContext ScopeContext
        {
            get { return _scopeContext; }
            // Only subclasses can replace the context; callers only read it after Build.
            protected set { _scopeContext = value; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public AbstractScopeContextBuilder(Actions action, ScopeContext previousContext, Dictionary<string, object> contextValues)
        {
            _action = action;
            _contextValues = contextValues;
            _previousScopeContext = previousContext;
        }
    }
}
