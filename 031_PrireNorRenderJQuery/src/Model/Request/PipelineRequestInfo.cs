/*
 * Serializable request data for pipeline actions. It holds a pipeline identifier string and the
 * xpath of a container, both filled by PipelineRequestInfoBuilder from the request context values.
 */
using System;
using PrireNor.Authentication;

namespace PrireNor.Render.JQuery.Model.Request
{
    [Serializable]
    internal class PipelineRequestInfo : RequestInfo
    {
        public PipelineRequestInfo(CCredential credential)
            : base(credential)
        { }

        #region Properties
        private string guidPipeline = null;
        public string GuidPipeline
        {
            get
            {
                return guidPipeline;
            }
            set
            {
                guidPipeline = value;
            }
        }

        /// <summary>
        /// After a build this is an empty string rather than null when the context has no
        /// h_xpathContext entry.
        /// </summary>
        private string xpathContainer;
        public string XpathContainer
        {
            get { return xpathContainer; }
            set { xpathContainer = value; }
        }
        #endregion
    }
}
