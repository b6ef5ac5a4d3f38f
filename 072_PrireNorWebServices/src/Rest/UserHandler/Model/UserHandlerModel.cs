/*
 * Carries one user request through the handler pipeline. The base model keeps the request info and
 * HTTP context, and this class adds the parsed action that ProcessRequest and Render both switch
 * on.
 */
using System.Web;
using PrireNor.Web.Services.Rest.Base;
using PrireNor.Web.Services.Rest.UserHandler.Controller;

namespace PrireNor.Web.Services.Rest.UserHandler.Model
{
    public class UserHandlerModel : BaseHandlerModel
    {
        #region Properties

        private UserHandlerActions _action;
        public UserHandlerActions Action
        {
            get
            {
                return _action;
            }
            set
            {
                _action = value;
            }
        }

        #endregion

        #region Constructors

        public UserHandlerModel(BaseRequestInfo requestInfo,
            HttpContext context, UserHandlerActions action) :
            base(requestInfo, context)
        {
            _action = action;
        }

        #endregion

    }
}
