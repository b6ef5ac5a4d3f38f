/*
 * Creates a SapCloudRequestInfo from the credential and fills its guid and container xpath from
 * the context values. The container xpath is optional and becomes an empty string when its key is
 * missing.
 */
using PrireNor.Authentication;
using System;

namespace PrireNor.Render.JQuery.Model.Request
{
    internal class SapCloudRequestInfoBuilder : RequestInfoBuilder
    {

        public SapCloudRequestInfoBuilder(ContextType type, Actions action)
            : base(type, action){}

        protected override void CreateRequestInfo(CCredential credential)
        {
            RequestInfo = new SapCloudRequestInfo(credential);
        }

        protected override void BuildRequestInfo()
        {
            // The as cast with a null check turns the fill into a no-op, rather than an exception,
            // if RequestInfo holds some other type.
            SapCloudRequestInfo sapCloudRequestInfo = RequestInfo as SapCloudRequestInfo;
            if (sapCloudRequestInfo != null)
            {
                sapCloudRequestInfo.GuidSap = Convert.ToString(_contextValues["h_guidsap"]);
                // The empty default means XpathContainer is an empty string, not null, when
                // h_xpathContext is absent.
                sapCloudRequestInfo.XpathContainer = string.Empty;
                //Xpath might not be available 
                if (_contextValues.ContainsKey("h_xpathContext"))
                {
                    sapCloudRequestInfo.XpathContainer = Convert.ToString(_contextValues["h_xpathContext"]);
                }
            }
        }
    }
}
