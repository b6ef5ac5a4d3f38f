/*
 * Builds image requests. CreateRequestInfo stores an ImageRequestInfo built from the credential.
 * BuildRequestInfo then copies the h_xpath context value into it, and its cast throws unless
 * CreateRequestInfo stored that type first.
 */
using PrireNor.Authentication;
using PrireNor.EntityManager.Entities;
using PrireNor.Render.JQuery.Metadata;

namespace PrireNor.Render.JQuery.Model.Request
{
    public class ImageRequestInfoBuilder : RequestInfoBuilder
    {
        public ImageRequestInfoBuilder(ContextType type, Actions action)
            : base(type, action)
        {}

        protected override void CreateRequestInfo(CCredential credential)
        {
            RequestInfo = new ImageRequestInfo(credential);
        }

        protected override void BuildRequestInfo()
        {
            ((ImageRequestInfo)RequestInfo).RelationXpath = (string)_contextValues["h_xpath"];
        }
    }
}
