using PrireNor.Authentication;
using PrireNor.Render.JQuery.Model.Request.Context;

namespace PrireNor.Render.JQuery.Model.Request
{
    /// <summary>
    /// Builder for user admin form request info
    /// </summary>
    class UserAdminFormRequestInfoBuilder : RequestInfoBuilder
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="UserAdminFormRequestInfoBuilder"/> class.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="action">The action.</param>
        public UserAdminFormRequestInfoBuilder(ContextType type, Actions action) :
            base(type, action) { }

        /// <summary>
        /// Creates the request info.
        /// </summary>
        /// <param name="credential">The credential.</param>
        protected override void CreateRequestInfo(CCredential credential)
        {
            // BuildRequestInfo casts to UserAdminFormRequestInfo, so the created type must match.
            RequestInfo = new UserAdminFormRequestInfo(credential);
        }

        /// <summary>
        /// Builds the request information.
        /// </summary>
        protected override void BuildRequestInfo()
        {
            //The form was not downloaded
            ((UserAdminFormRequestInfo)RequestInfo).IdUserAdminForm = -1;
        }
    }
}
