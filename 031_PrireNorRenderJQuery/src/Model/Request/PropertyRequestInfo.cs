using System;
using PrireNor.Authentication;
using PrireNor.Render.JQuery.Model.Controls;

namespace PrireNor.Render.JQuery.Model.Request
{
    /// <summary>
    /// Request info for property request
    /// </summary>
    [Serializable]
    class PropertyRequestInfo : RequestInfo
    {
        /// <summary>
        /// Taken from "h_propertyName", which must already hold a ControlProperty object rather
        /// than a string.
        /// </summary>
        private ControlProperty _controlProperty;
        /// <summary>
        /// Taken from "containerxpath"; the builder throws if the key is absent.
        /// </summary>
        private string containerXpath;
        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyRequestInfo"/> class.
        /// </summary>
        /// <param name="credential">The credential.</param>
        public PropertyRequestInfo(CCredential credential) :
            base(credential)
        {
        }

        /// <summary>
        /// Gets or sets the control property.
        /// </summary>
        /// <value>The control property.</value>
        public ControlProperty ControlProperty
        {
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
    }
}
