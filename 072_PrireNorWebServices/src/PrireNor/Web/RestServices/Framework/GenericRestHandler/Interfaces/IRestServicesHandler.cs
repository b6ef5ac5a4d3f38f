using Prirenor.Web.RestServices.Framework.GenericRestHandler.Models;
using Prirenor.Web.RestServices.Framework.Security;

namespace Prirenor.Web.RestServices.Framework.GenericRestHandler.Interfaces
{
    /// <summary>
    /// Interface for handling the execution of services
    /// </summary>
    public interface IRestServicesHandler
    {
        /// <summary>
        /// Processes the request.
        /// </summary>
        /// <param name="requestModel">The request.</param>
        /// <param name="authorizationFilter">The authorization filter.</param>
        /// <param name="baseHandlerController">The base handler controller.</param>
        /// <returns>The processed response</returns>
        HttpResponseModel ProcessRequest(HttpRequestModel requestModel, IRestAuthorizationFilter authorizationFilter, IBaseHandlerController baseHandlerController);
    }
}
