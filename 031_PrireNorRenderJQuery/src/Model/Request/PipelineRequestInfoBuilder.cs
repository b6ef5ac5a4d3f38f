/*
 * Creates a PipelineRequestInfo from the credential and fills it from the context values. The
 * pipeline guid is always read; the container xpath is read only when the context holds that key,
 * and is empty otherwise.
 */
using System;
using PrireNor.Authentication;
using PrireNor.Render.JQuery.Metadata;

namespace PrireNor.Render.JQuery.Model.Request
{
    internal class PipelineRequestInfoBuilder : RequestInfoBuilder
    {

        public PipelineRequestInfoBuilder(ContextType type, Actions action)
            : base(type, action){}

        protected override void CreateRequestInfo(CCredential credential)
        {
            RequestInfo = new PipelineRequestInfo(credential);
        }

        protected override void BuildRequestInfo()
        {
            // The cast throws InvalidCastException unless CreateRequestInfo stored a
            // PipelineRequestInfo.
            PipelineRequestInfo pipelineRequestInfo = (PipelineRequestInfo)RequestInfo;
                        
            // Convert.ToString turns a null context value into an empty string instead of
            // throwing.
            pipelineRequestInfo.GuidPipeline = Convert.ToString(_contextValues["h_guidpipeline"]);

            //Build xpath container
            pipelineRequestInfo.XpathContainer = string.Empty;
            
            //Xpath might not be available 
            if (_contextValues.ContainsKey("h_xpathContext"))
            {
                pipelineRequestInfo.XpathContainer = Convert.ToString(_contextValues["h_xpathContext"]);
            }
        }
    }
}
