using PrireNor.Authentication;
using PrireNor.Render.JQuery.Model.Request.Context;
using System;


namespace PrireNor.Render.JQuery.Model.Request
{
    /// <summary>
    /// Builder for rule actions requestInfo
    /// </summary>
    class RuleRequestInfoBuilder : RequestInfoBuilder
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RuleRequestInfoBuilder"/> class.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="action">The action.</param>
        public RuleRequestInfoBuilder(ContextType type, Actions action) :
            base(type, action)
        {
        }

        /// <summary>
        /// Creates the request info.
        /// </summary>
        /// <param name="credential">The credential.</param>
        protected override void CreateRequestInfo(CCredential credential)
        {
            // BuildRequestInfo casts RequestInfo to RuleRequestInfo, so this must create exactly
            // that type.
            RequestInfo = new RuleRequestInfo(credential);
        }

        /// <summary>
        /// Builds the request information.
        /// </summary>
        protected override void BuildRequestInfo()
        {
            RuleRequestInfo rInfo = (RuleRequestInfo)RequestInfo;
            // The indexer throws KeyNotFoundException when "h_guidrule" is absent; a present null
            // value becomes an empty string.
            rInfo.GuidRule = Convert.ToString(_contextValues["h_guidrule"]);
            // Reset to empty first so the property is never null, even without the optional key.
            rInfo.XpathContainer = string.Empty;
            if (_contextValues.ContainsKey("h_xpathContext"))
            {
                rInfo.XpathContainer = Convert.ToString(_contextValues["h_xpathContext"]);
            }
        }
    }
}
