/*
 * Carries the UtilHandlerActions value chosen for a request, alongside the request info and HTTP
 * context passed to the base handler model. The action is set at construction and can be replaced
 * later through Action.
 */
using System.Web;
using PrireNor.Web.Services.Rest.UtilHandler.Controller;

namespace PrireNor.Web.Services.Rest.UtilHandler.Model
{
    /// <summary>
    ///     UtilHandler model class
    /// </summary>
    public class UtilHandlerModel : Base.BaseHandlerModel
    {
        private UtilHandlerActions _action;

        /// <summary>
        ///     Action
        /// </summary>
        public UtilHandlerActions Action
        {
            get => _action;
            set => _action = value;
        }

        public UtilHandlerModel(Base.BaseRequestInfo requestInfo, HttpContext context, UtilHandlerActions action)
            : base(requestInfo, context)
        {
            _action = action;
        }
    }
}
