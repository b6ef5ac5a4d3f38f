using System;

namespace PrireNor.Render.JQuery.Model.Request
{
    using PrireNor.Authentication;

    /// <summary>
    /// Request Info with the necessary information for calling a connector
    /// </summary>
    [Serializable]
    internal class ConnectorRequestInfo : RequestInfo
    {
        /// <summary>
        /// private variable for guidConnector
        /// </summary>
        private string _guidConnector;
        /// <summary>
        /// Gets or sets the guid Connector.
        /// </summary>
        /// <value>
        /// The guid connector.
        /// </value>
        public string GuidConnector
        {
            get
            {
                return _guidConnector;
            }

            set
            {
                _guidConnector = value;
            }
        }
        /// <summary>
        /// private variable for xpathContainer
        /// </summary>
        private string _xpathContainer;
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
                return _xpathContainer;
            }

            set
            {
                _xpathContainer = value;
            }
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectorRequestInfo"/> class.
        /// </summary>
        /// <param name="credential">The credential.</param>
        public ConnectorRequestInfo(CCredential credential) : base(credential)
        {

        }
    }

    /// <summary>
    /// Request Info with the necessary information for calling a SAP interface
    /// </summary>
    [Serializable]
    internal class SapRequestInfo : RequestInfo
    {
        /// <summary>
        /// private variable for guidSap
        /// </summary>
        private string _guidSap;
        /// <summary>
        /// Gets or sets the guid SAP.
        /// </summary>
        /// <value>
        /// The guid SAP.
        /// </value>
        public string GuidSap
        {
            get
            {
                return _guidSap;
            }

            set
            {
                _guidSap = value;
            }
        }
        /// <summary>
        /// private variable for xpathContainer
        /// </summary>
        private string _xpathContainer;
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
                return _xpathContainer;
            }

            set
            {
                _xpathContainer = value;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SapRequestInfo"/> class.
        /// </summary>
        /// <param name="credential">The credential.</param>
        public SapRequestInfo(CCredential credential) : base(credential)
        {

        }
    }

    /// <summary>
    /// Builder to ConnectorRequestInfo
    /// </summary>
    internal class ConnectorRequestInfoBuilder : RequestInfoBuilder
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectorRequestInfoBuilder"/> class.
        /// </summary>
        /// <param name="type">Type of the context</param>
        /// <param name="action">Requested action</param>
        public ConnectorRequestInfoBuilder(ContextType type, Actions action) : base(type, action)
        {
        }

        /// <summary>
        /// Create request info object
        /// </summary>
        /// <param name="credential">Current Credentials</param>
        protected override void CreateRequestInfo(CCredential credential)
        {
            this.RequestInfo = new ConnectorRequestInfo(credential);
        }

        /// <summary>
        /// Build request info object elements
        /// </summary>
        protected override void BuildRequestInfo()
        {
            // The "as" cast means a different request type skips the build silently instead of
            // throwing.
            ConnectorRequestInfo connectorRequestInfo = this.RequestInfo as ConnectorRequestInfo;
            if (connectorRequestInfo != null)
            {
                // GUID
                connectorRequestInfo.GuidConnector = Convert.ToString(_contextValues["h_guidconnector"]);
                connectorRequestInfo.XpathContainer = string.Empty;
                // This mixed-case key differs from the lowercase "h_xpathcontext" that BuildCommon
                // reads, so the two only match if the dictionary compares keys without regard to
                // case.
                if (_contextValues.ContainsKey("h_xpathContext"))
                {
                    connectorRequestInfo.XpathContainer = Convert.ToString(_contextValues["h_xpathContext"]);
                }
            }
        }
    }

    /// <summary>
    /// Builder to SapRequestInfo
    /// </summary>
    internal class SapRequestInfoBuilder : RequestInfoBuilder
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SapRequestInfoBuilder"/> class.
        /// </summary>
        /// <param name="type">Type of the context</param>
        /// <param name="action">Requested action</param>
        public SapRequestInfoBuilder(ContextType type, Actions action) : base(type, action)
        {
        }

        /// <summary>
        /// Create request info object
        /// </summary>
        /// <param name="credential">the credential</param>
        protected override void CreateRequestInfo(CCredential credential)
        {
            this.RequestInfo = new SapRequestInfo(credential);
        }

        /// <summary>
        /// Build request info object elements
        /// </summary>
        protected override void BuildRequestInfo()
        {
            SapRequestInfo sapRequestInfo = this.RequestInfo as SapRequestInfo;
            if (sapRequestInfo != null)
            {
                // GUID
                sapRequestInfo.GuidSap = Convert.ToString(_contextValues["h_guidsap"]);
                sapRequestInfo.XpathContainer = string.Empty;
                if (_contextValues.ContainsKey("h_xpathContext"))
                {
                    sapRequestInfo.XpathContainer = Convert.ToString(_contextValues["h_xpathContext"]);
                }
            }
        }
    }
}
