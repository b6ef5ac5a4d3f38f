using PrireNor.Authentication;
using PrireNor.Render.JQuery.Model.Request.Context;
using System;

namespace PrireNor.Render.JQuery.Model.Request
{
    /// <summary>
    /// Request info for rule actions requests
    /// </summary>
    [Serializable]
    class RuleRequestInfo : RequestInfo
    {
        /// <summary>
        /// Read from "h_guidrule"; Convert.ToString turns a missing value into an empty string
        /// instead of null.
        /// </summary>
        private string guidRule;
        /// <summary>
        /// Empty string rather than null when the client sent no "h_xpathContext".
        /// </summary>
        private string xpathContainer;
        /// <summary>
        /// Initializes a new instance of the <see cref="RuleRequestInfo"/> class.
        /// </summary>
        /// <param name="credential">The credential.</param>
        public RuleRequestInfo(CCredential credential) :
            base(credential)
        {
            
        }

        /// <summary>
        /// Gets or sets the GUID rule.
        /// </summary>
        /// <value>
        /// The GUID rule.
        /// </value>
        public string GuidRule
        {
            get { return guidRule; }
            set { guidRule = value; }
        }

        /// <summary>
        /// Xpath of container form
        /// </summary>
        public string XpathContainer
        {
            get { return xpathContainer; }
            set { xpathContainer = value; }
        }
    }
}
