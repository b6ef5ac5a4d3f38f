using PrireNor.Render.JQuery.Model.Controls;
using PrireNor.Render.JQuery.Model.Request.Context.ScopeContext;
using System;
using System.Collections.Generic;


namespace PrireNor.Render.JQuery.Model.Request.Context
{
    /// <summary>
    /// Context info for property request
    /// </summary>
    [Serializable]
    class PropertyRequestContext : RequestContext
    {
        /// <summary>
        /// Gets or sets the control property.
        /// </summary>
        /// <value>The control property.</value>
        public ControlProperty ControlProperty
        {
            // Set from "h_propertyName" by PropertyContextBuilder.
            get { return _controlProperty; }
            set { _controlProperty = value; }
        }

        /// <summary>
        /// Xpath of container form
        /// </summary>
        public string ContainerXpath
        {
            get { return containerXpath; }
            set { containerXpath = value; }
        }

        /// <summary>
        /// Null until a builder fills them.
        /// </summary>
        private ControlProperty _controlProperty;
        private string containerXpath;

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyRequestContext"/> class.
        /// </summary>
        /// <param name="contextValues">The context values.</param>
        /// <param name="scopeContext">The scope context.</param>
        public PropertyRequestContext(Dictionary<string, object> contextValues, ScopeContext.ScopeContext scopeContext) :
            base(contextValues, scopeContext)
        {
           
        }
    }
}
