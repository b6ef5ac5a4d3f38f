using System;
using Prirenor.Web.RestServices.Framework.AshxRedirection.ConcreteAshxHandlers.Interfaces.AshxHandlers;
using Prirenor.Web.RestServices.Framework.GenericRestHandler.Models;
using Prirenor.Web.RestServices.Framework.Security;

namespace Prirenor.Web.RestServices.Framework.AshxRedirection.AshxResources.Interfaces
{
    /// <summary>
    /// Manager for resolve the the correct ashx resource to be executed based on the path requested and the resource
    /// registrations.
    /// </summary>
    internal interface IAshxServicesResourcesManager
    {
        /// <summary>
        /// Gets the ASHX handler for request.
        /// </summary>
        /// <param name="requestModel">The request.</param>
        /// <param name="ashxRedirectPath">The ashx redirect path.</param>
        /// <param name="authorizationFilter">The authorization filter.</param>
        /// <returns>The delegate that have to be executed for the received request based on the registered delegate and the path requested</returns>
        Func<HttpResponseModel> GetAshxHandlerForRequest(HttpRequestModel requestModel, string ashxRedirectPath, IRestAuthorizationFilter authorizationFilter);
    }
}
