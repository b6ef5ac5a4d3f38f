using System.Collections.Generic;
using PrireNor.Render.JQuery.Model.Request.Context.ScopeContext;
using PrireNor.Render.JQuery.Trace;

namespace PrireNor.Render.JQuery.Model.Request.Context
{
    /// <summary>
    /// Default implementation of the AbstractContextBuilder
    /// </summary>
    class DefaultRequestContextBuilder : AbstractContextBuilder
    {
        /// <summary>
        /// Static trace instance shared by all builders of this type.
        /// </summary>
        static private RenderTrace _log = new RenderTrace(typeof(DefaultRequestContextBuilder));
   
        /// <summary>
        /// Initializes a new instance of the <see cref="DefaultRequestContextBuilder"/> class.
        /// </summary>
        /// <param name="contextValues">The context values.</param>
        /// <param name="scopeContext">The scope context.</param>
        public DefaultRequestContextBuilder(Dictionary<string, object> contextValues, ScopeContext.ScopeContext scopeContext)
            :base(contextValues)
        {
            // Creates a plain RequestContext; Build() adds nothing to it.
            this.RequestContext = new RequestContext(contextValues, scopeContext);
        }

        /// <summary>
        /// Builds this instance.
        /// </summary>
        public override void Build()
        {
	        
        }
    }
}
