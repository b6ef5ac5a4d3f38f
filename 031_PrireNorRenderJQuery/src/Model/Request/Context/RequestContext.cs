using System;
using System.Collections.Generic;
using PrireNor.Render.JQuery.Model.Request.Context.ScopeContext;

namespace PrireNor.Render.JQuery.Model.Request.Context
{
    /// <summary>
    /// Render Context
    /// </summary>
    [Serializable]
    public class RequestContext
    {
        /// <summary>
        /// This initializer is replaced in the constructor, which also turns a null argument into
        /// an empty dictionary.
        /// </summary>
        private Dictionary<string, object> _contextValues = new Dictionary<string, object>();
        /// <summary>
        /// Gets the context values.
        /// </summary>
        /// <value>The context values.</value>
        public Dictionary<string, object> ContextValues
        {
            get { return _contextValues; }
        }

        private ScopeContext.ScopeContext _currentScopeContext;
        /// <summary>
        /// Gets or sets the current scope context.
        /// </summary>
        /// <value>The current scope context.</value>
        public ScopeContext.ScopeContext CurrentScopeContext
        {
            get { return _currentScopeContext; }
            set { _currentScopeContext = value; }
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="RequestContext"/> class.
        /// </summary>
        /// <param name="contextValues">The context values.</param>
        /// <param name="scopeContext">The scope context.</param>
        public RequestContext(Dictionary<string, object> contextValues, ScopeContext.ScopeContext scopeContext)
        {
            this._contextValues = contextValues;
            this._currentScopeContext = scopeContext;

            // Guarantees ContextValues is never null, so readers can index it without a null
            // check.
            if (this._contextValues == null)
            {
                this._contextValues = new Dictionary<string, object>();
            }
        }
    }
}
