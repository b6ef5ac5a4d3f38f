using System;

namespace PrireNor.Render.JQuery.Model.Request
{
    using PrireNor.Authentication;

    /// <summary>
    /// Request Info with the necessary information for calling an interface
    /// </summary>
    [Serializable]
    internal class InterfaceRequestInfo : RequestInfo
    {
        /// <summary>
        /// private variable for guidInterface
        /// </summary>
        private string guidInterface;
        /// <summary>
        /// Gets or sets the guid interface.
        /// </summary>
        /// <value>
        /// The guid interface.
        /// </value>
        public string GuidInterface
        {
            get
            {
                return guidInterface;
            }

            set
            {
                guidInterface = value;
            }
        }
        /// <summary>
        /// private variable for xpathContainer
        /// </summary>
        private string xpathContainer;

        /// <summary>
        /// Gets or sets the xpath container.
        /// </summary>
        /// <value>
        /// The xpath container.
        /// </value>
        public string XpathContainer
        {
            get
            {
                return xpathContainer;
            }

            set
            {
                xpathContainer = value;
            }
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="InterfaceRequestInfo"/> class.
        /// </summary>
        /// <param name="credential">The credential.</param>
        public InterfaceRequestInfo(CCredential credential) : base(credential)
        {

        }
    }

    /// <summary>
    /// Builder to InterfaceRequestInfo
    /// </summary>
    internal class InterfaceRequestInfoBuilder : RequestInfoBuilder
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InterfaceRequestInfoBuilder"/> class.
        /// </summary>
        /// <param name="type">Type of the context</param>
        /// <param name="action">Requested action</param>
        public InterfaceRequestInfoBuilder(ContextType type, Actions action) : base(type, action)
        {
        }

        /// <summary>
        /// Create request info object
        /// </summary>
        /// <param name="credential">Current credential</param>
        protected override void CreateRequestInfo(CCredential credential)
        {
            this.RequestInfo = new InterfaceRequestInfo(credential);
        }

        /// <summary>
        /// Build request info object elements
        /// </summary>
        protected override void BuildRequestInfo()
        {
            // Unlike the connector builders, this is a direct cast, so a different request type
            // throws here.
            InterfaceRequestInfo interfaceRequestInfo = (InterfaceRequestInfo)this.RequestInfo;
            // GUID
            interfaceRequestInfo.GuidInterface = Convert.ToString(_contextValues["h_guidinterface"]);
            interfaceRequestInfo.XpathContainer = string.Empty;
            if (_contextValues.ContainsKey("h_xpathContext"))
            {
                interfaceRequestInfo.XpathContainer = Convert.ToString(this._contextValues["h_xpathContext"]);
            }
        }
    }
}
