using System.Collections.Generic;
using PrireNor.Render.JQuery.Model.Request.Context.ScopeContext;

namespace PrireNor.Render.JQuery.Model.Request.Context
{
    /// <summary>
    /// Needs both "h_propertyName" and "containerxpath"; a missing key throws from Build().
    /// </summary>
    class PropertyContextBuilder : AbstractContextBuilder
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyContextBuilder"/> class.
        /// </summary>
        /// <param name="contextValues">The c values.</param>
        /// <param name="scopeContext">The scope context.</param>
        public PropertyContextBuilder(Dictionary<string, object> contextValues, ScopeContext.ScopeContext scopeContext) :
            base(contextValues)
        {
            // Build() casts to PropertyRequestContext, so the created type must match.
            this.RequestContext = new PropertyRequestContext(contextValues, scopeContext);
        }

        /// <summary>
        /// Builds this instance.
        /// </summary>
        public override void Build()
        {
            PropertyRequestContext rContext = (PropertyRequestContext)RequestContext;
            // The stored value must already be a ControlProperty, or the cast throws.
            rContext.ControlProperty = (Controls.ControlProperty)_contextValues["h_propertyName"];
            rContext.ContainerXpath = (string)_contextValues["containerxpath"];
        }
    }
}
