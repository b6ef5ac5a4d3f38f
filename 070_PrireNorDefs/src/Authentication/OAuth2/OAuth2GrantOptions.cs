namespace PrireNor.Defs.Authentication.OAuth2
{
    using Prirenor.MD.Services.Forms;
    using Newtonsoft.Json.Linq;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// OAuth2 sign-in options. The authentication type is always OAuth2, and the active flow is
    /// chosen by name from Flows.
    /// </summary>
    public  class OAuth2GrantOptions : IOAuth2Options, IAuthenticationOptions
    {
        private OAuth2FlowOptions _activeFlow;

        /// <summary>
        /// Gets or sets the active flow name.
        /// </summary>
        public string ActiveFlowName { get; set; }

        /// <summary>
        /// Gets or sets the flows
        /// </summary>
        public List<OAuth2FlowOptions> Flows { get; set; }
        
        /// <summary>
        /// Gets the type of current authentication
        /// </summary>
        public EAuthenticationSubType Type { get; set; }

        /// <summary>
        /// Gets the active flow of all grants
        /// </summary>
        public OAuth2FlowOptions ActiveFlow
        {
            get
            {
                // The first successful lookup is cached. When no flow matches, null is returned
                // and the search runs again on the next read.
                if (_activeFlow != null)
                {
                    return _activeFlow;
                }
                else
                {
                    foreach (var item in Flows)
                    {
                        // The match ignores case using invariant culture, so "Code" and "code"
                        // select the same flow. The first match in list order wins.
                        if (item.Name.Equals(ActiveFlowName, StringComparison.InvariantCultureIgnoreCase))
                        {
                            _activeFlow = item;
                            break;
                        }
                    }
                }
                return _activeFlow;
            }
        }

        /// <summary>
        /// Fixed, unlike AuthenticationSubType, which callers set.
        /// </summary>
        public EAuthenticationType AuthenticationType { get { return EAuthenticationType.OAuth2; } }

        public EAuthenticationSubType AuthenticationSubType { get ; set ; }
    }
}
