using System.Web;

namespace Prirenor.Web.RestServices.Framework.GenericRestHandler.Interfaces
{
    /// <summary>
    /// BaseHandlerController let us differentiate the exception callbacks for ashx,
    /// rest wcf services and mvc, to always return a user friendly response when the
    /// unexpected errors occurs.
    /// </summary>
    public interface IBaseHandlerController
    {
        /// <summary>
        /// Does the request.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="baseHandlerController">The base handler controller.</param>
        void DoRequest(HttpContext context, IBaseHandlerController baseHandlerController);

        /// <summary>
        /// Called when [initialize].
        /// </summary>
        void OnInit();
    }
}
