using PrireNor.Render.JQuery.Model.Request.Context;
using PrireNor.EntityManager;
using PrireNor.EntityManager.Entities;
using PrireNor.Render.JQuery.Trace;

namespace PrireNor.Render.JQuery.Model.Request
{
    /// <summary>
    /// Builder for entity relation action
    /// </summary>
    public class RelationRequestInfoBuilder : RequestInfoBuilder
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="RelationRequestInfoBuilder"/> class.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="action">The action.</param>
        public RelationRequestInfoBuilder(ContextType type, Actions action) :
            base(type, action)
        {
        }

        /// <summary>
        /// Creates the request info.
        /// </summary>
        /// <param name="credential">The credential.</param>
        protected override void CreateRequestInfo(PrireNor.Authentication.CCredential credential)
        {
            // BuildRequestInfo casts to RelationRequestInfo, so the created type must match.
            this.RequestInfo = new RelationRequestInfo(credential);
        }

        /// <summary>
        /// Builds the request information.
        /// </summary>
        protected override void BuildRequestInfo()
        {
            ((RelationRequestInfo)RequestInfo).RelationXpath = (_contextValues.ContainsKey("h_xpath")) ? ((string)_contextValues["h_xpath"]) : null;
        }
    }
}
