/*
 * Routes request URLs under a redirect prefix to registered handler types and wraps the chosen
 * handler in a deferred call. The constructor builds the path-to-type table once, from every type
 * the handler factory reports, and the class is registered as a singleton. For each request the
 * code strips the prefix, looks up the rest of the path and runs the authorization filter. It then
 * returns a delegate that either runs the handler against the live HttpContext or builds an error
 * response from that context.
 */
namespace Prirenor.Web.RestServices.Framework.AshxRedirection.AshxResources.Implementation
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using Prirenor.Injection.Attributes;
    using UrlResolution.Definitions.Logic;
    using Framework.UrlResolution.Definitions.Models;

    using Prirenor.UtilCommon;
    using GenericRestHandler.Models;
    using Security;
    

    [DefaultInterfaceImplementation(LifetimeScope = Injection.Attributes.LifetimeScopeType.Singleton)]
    internal class AshxServicesResourcesManager : Interfaces.IAshxServicesResourcesManager
    {
        private Interfaces.IAshxHandlersFactory _ashxHandlersFactory;
        /// <summary>
        /// Keys are the AshxPath values, and lookups are case-sensitive because no comparer is
        /// given.
        /// </summary>
        private Dictionary<string, Type> _handlersDefinitions;

        public AshxServicesResourcesManager(Interfaces.IAshxHandlersFactory ashxHandlersFactory)
        {
            _ashxHandlersFactory = ashxHandlersFactory;
            InitializeHandlers();
        }

        public Func<HttpResponseModel> GetAshxHandlerForRequest(HttpRequestModel requestModel, string ashxRedirectPath, IRestAuthorizationFilter authorizationFilter)
        {
            // The prefix check ignores case, and the Remove below relies on it to cut exactly the
            // prefix and both slashes.
            Check.IsTrue(requestModel.UrlPath.StartsWith("/{0}/".FormatWith(ashxRedirectPath), StringComparison.InvariantCultureIgnoreCase), null);
            // For example, with prefix "Handlers" and UrlPath "/Handlers/export", 8 + 2 = 10
            // characters are removed, which leaves "export".
            var resourceAction = requestModel.UrlPath.Remove(0, ashxRedirectPath.Length + 2);
            Type handlerType;
            // An unknown or differently cased action throws a plain Exception here; no response
            // model is built.
            if (!_handlersDefinitions.TryGetValue(resourceAction, out handlerType))
            {
                throw new Exception("400. Unknown action");
            }

            var actionContext = new RestActionContext
            {
                HandlerType = handlerType,
                ClassContainer = handlerType,
                IsAshxHandlerResource = true
            };
            // The filter sees the handler type as both HandlerType and ClassContainer, and Method
            // stays null.
            if (authorizationFilter.OnAuthorization(actionContext, requestModel.CustomRequestModel.FullHttpContext))
            {
                // The handler is only created after authorization succeeds, but HandleRequest only
                // runs when the caller invokes the delegate.
                var handler = _ashxHandlersFactory.GetInstance(handlerType);

                return () =>
                    {
                        handler.HandleRequest(requestModel.CustomRequestModel.FullHttpContext);

                        return new HttpResponseModel
                            {
                                IsCustomResponse = true
                            };
                    };
            }

            return () => { return BuildUnauthorizedErrorResponse(requestModel.CustomRequestModel.FullHttpContext); };
        }

        /// <summary>
        /// Method for add all the ASHX handlers's routes as valid url.
        /// </summary>
        private void InitializeHandlers()
        {
            var pathDefinitionsBuilder = new PathDefinitionsBuilder();
            _handlersDefinitions = pathDefinitionsBuilder.BuildDefinitions(_ashxHandlersFactory.GetAllInstances().Keys);
        }

        private HttpResponseModel BuildUnauthorizedErrorResponse(global::System.Web.HttpContext httpContext)
        {
            // If the filter stored a string under this key, it becomes the body; a non-string
            // value makes the cast throw.
            var responseContentError = (string)httpContext.Items["AUTHENTICATION_ERROR"];
            if (responseContentError == null)
            {
                responseContentError = GetUserAuthenticatedErrorResponse();
            }

            // The status code and content type come from the current Response, so whatever the
            // filter set there is kept.
            var responseModel = new HttpResponseModel
                {
                    ContentType = httpContext.Response.ContentType,
                    Content = Encoding.UTF8.GetBytes(responseContentError),
                    HttpStatusCode = httpContext.Response.StatusCode
                };

            foreach (var key in httpContext.Response.Headers.AllKeys)
            {
                responseModel.Headers.Add(key, httpContext.Response.Headers.Get(key));
            }

            return responseModel;
        }

        private string GetUserAuthenticatedErrorResponse()
        {
            return "{\"status\":\"error\",\"code\":\"AUTHENTICATION_ERROR\",\"type\":\"UnauthorizedUser\",\"message\":\"The user is not authenticated\"}";
        }
    }
}
