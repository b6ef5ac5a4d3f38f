using System.Collections.Generic;
using PrireNor.Render.JQuery.Model.Request.Context.ScopeContext;

namespace PrireNor.Render.JQuery.Model.Request.Context
{
    /// <summary>
    /// Context builder for entity relation actions
    /// </summary>
    public class RelationContextBuilder : AbstractContextBuilder
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RelationContextBuilder"/> class.
        /// </summary>
        /// <param name="contextValues">The c values.</param>
        /// <param name="scopeContext">The scope context.</param>
        public RelationContextBuilder(Dictionary<string, object> contextValues, ScopeContext.ScopeContext scopeContext) :
            base(contextValues) {
                // Build() casts to RelationContext, so the created type must match.
                this.RequestContext = new RelationContext(contextValues, scopeContext);
        }

        /// <summary>
        /// Builds this instance.
        /// </summary>
        public override void Build()
        {
            ((RelationContext)RequestContext).RelationXpath = (string)_contextValues["h_xpath"];
        }
    }
}
