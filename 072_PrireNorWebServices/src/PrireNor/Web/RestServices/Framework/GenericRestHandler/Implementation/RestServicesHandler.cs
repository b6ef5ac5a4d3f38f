/*
 * Sends each REST request to the ASHX resource manager with the fixed prefix. It invokes the
 * returned delegate at once, so the handler or error response runs inside ProcessRequest.
 */
namespace Prirenor.Web.RestServices.Framework.GenericRestHandler.Implementation
{
    using AshxRedirection.AshxResources.Interfaces;
    using Prirenor.Injection.Attributes;
    using GenericRestHandler.Interfaces;
    using GenericRestHandler.Models;
    using Security;

    [DefaultInterfaceImplementation(LifetimeScope = Injection.Attributes.LifetimeScopeType.Singleton)]
    internal class RestServicesHandler : IRestServicesHandler
    {
        /// <summary>
        /// Handler URLs must look like "/Handlers/&lt;action&gt;"; the manager removes these ten
        /// leading characters before the lookup.
        /// </summary>
        private const string AshxRedirectPath = "Handlers";
        private IAshxServicesResourcesManager _ashxServicesResourcesManager;

        public RestServicesHandler(IAshxServicesResourcesManager ashxServicesResourcesManager)
        {
            _ashxServicesResourcesManager = ashxServicesResourcesManager;
        }

        public HttpResponseModel ProcessRequest(HttpRequestModel requestModel, IRestAuthorizationFilter authorizationFilter, IBaseHandlerController baseHandlerController)
        {
            return _ashxServicesResourcesManager.GetAshxHandlerForRequest(requestModel, AshxRedirectPath, authorizationFilter)();
        }
    }
}
