/*
 * Serializable request data for SapCloud actions. It holds a guid string and a container xpath,
 * which SapCloudRequestInfoBuilder fills from the context values.
 */
using System;
using PrireNor.Authentication;

namespace PrireNor.Render.JQuery.Model.Request
{
    [Serializable]
    internal class SapCloudRequestInfo : RequestInfo
    {
        private string _guidSap;
        private string _xpathContainer;

        public SapCloudRequestInfo(CCredential credential) : base(credential)
        {
        }

        public string GuidSap
        {
            get => _guidSap;
            set => _guidSap = value;
        }

        public string XpathContainer
        {
            get => _xpathContainer;
            set => _xpathContainer = value;
        }

    }
}
