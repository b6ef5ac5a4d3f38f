/*
 * Sends one REST call described by an interface instance and checks that the reply matches the
 * declared content type. Invoke takes the request body from the first request value and the HTTP
 * method and query parameters from the instance, then builds the full URL and credentials. It
 * defaults the content type to text/xml, picks any basic HTTP authentication setting and hands
 * everything to the integration invokator. It also writes back to its inputs: the defaulted
 * content type goes onto the instance's Interface and the built URL onto the context. A reply that
 * does not look like the declared XML or JSON raises an ApplicationException instead of being
 * returned.
 */
using System;
using System.Net;
using System.Xml;
using System.Linq;
using Prirenor.Injection.Attributes;
using Prirenor.BusinessEntities.Systems;
using PrireNor.Defs;
using PrireNor.PAL;
using PrireNor.WFES.Interfaces.Model;
using RestServiceVO = PrireNor.Interop.CRestService;
using PrireNor.Authentication;
using PrireNor.Interop.ServiceInvokator;

namespace PrireNor.WFES.Interfaces.DataServices
{
    [DefaultInterfaceImplementation(typeof(IRestInvokatorManager), LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.Transient)]
    public class RestInvokatorManager : IRestInvokatorManager
    {
        #region Fields

        private InterfaceUtils _utils;
        private IIntegrationServiceInvokator _integratorServiceInvokator;
        #endregion

        #region Constructors

        public RestInvokatorManager(IIntegrationServiceInvokator integrationServiceInvokator)
        {
            this._integratorServiceInvokator = integrationServiceInvokator;
        }

        #endregion

        #region Methods

        public string Invoke(ServiceInvokatorContext dataContext, InterfaceInstance interfaceInstance, IScopeable scope, string contextXpath)
        {
            try
            {
                // The helper is created anew on each call; the class is registered as transient.
                _utils = new InterfaceUtils();

                string content = GetContent(dataContext);

                HttpMethod method = _utils.GetHpptMethod(interfaceInstance.Restmethod);
                // Only parameters with QueryParam direction are passed on to the URL builder.
                var queryStringParams = interfaceInstance.Serviceparams.FindAll(p => p.Direction == EInterfaceParamDirection.QueryParam);

                var fullUrl = _utils.buildFullURL(scope, queryStringParams, dataContext.Url, interfaceInstance.Restserviceurl, contextXpath);

                NetworkCredential credentials = new NetworkCredential(dataContext.UserName, dataContext.Password, dataContext.Domain);

                if (string.IsNullOrEmpty(interfaceInstance.Interface.Contenttype))
                {
                    // The default is stored on the shared interface object, so later calls with
                    // the same instance see text/xml as if it were configured.
                    interfaceInstance.Interface.Contenttype = "text/xml";
                }

                // The first security setting typed BasicHttpAuthentication is passed on; if there
                // is none, the value is null.
                var msgSecurity = dataContext.MessageSecuritySettings.Find(s => s.Type == "BasicHttpAuthentication");
                dataContext.FullUrl = fullUrl;

                RestServiceVO serviceVO = new RestServiceVO(fullUrl, RestServiceVO.GetContentType(interfaceInstance.Interface.Contenttype), interfaceInstance.Interface.Contenttype, credentials, msgSecurity);
                // The context's HttpResult is handed to the invokator and read again by the
                // content check, which prefers its WebException message.
                var result = _integratorServiceInvokator.InvokeRest(serviceVO, method, content, dataContext.TimeOut, dataContext.ThresholdTime, dataContext.HttpResult);

                IsValidadContentTypeVSContent(interfaceInstance.Interface.Contenttype, result, dataContext);

                return result;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        private bool IsJsonContentType(string contentType)
        {
            // Besides the listed exact types, any type containing JSON in any letter case counts,
            // such as application/vnd.api+json.
            return contentType.Trim().Equals("application/javascript") || contentType.Trim().Equals("text/javascript") || contentType.Trim().Equals("application/json") || contentType.Trim().ToUpper().Contains("JSON");
        }

        private bool isXMLContent(string contentType)
        {
            // Any type containing XML in any letter case also counts, so application/soap+xml is
            // treated as XML; the XML test runs first in the check below.
            return contentType.Trim().Equals("application/xml") || contentType.Trim().Equals("text/xml") || contentType.Trim().ToUpper().Contains("XML");
        }

        private void IsValidadContentTypeVSContent(string Contenttype, string response, ServiceInvokatorContext dataContext)
        {
            string message = string.Empty;
            bool expt = false;

            // An XML type needs a reply that starts with < after trimming, so an empty reply
            // fails. A JSON type accepts an empty reply or one starting with { or [. Example:
            // application/json with the reply Error 500 throws.
            if (isXMLContent(Contenttype) && !response.Trim().StartsWith("<"))
            {
                message = dataContext.HttpResult != null && dataContext.HttpResult.WebException != null ? dataContext.HttpResult.WebException.Message : "The ContentType \"" + Contenttype.Trim() + "\" expect a XML content in the response.";
                expt = true;
            }
            else if (IsJsonContentType(Contenttype) && !response.Trim().StartsWith("{") && !response.Trim().StartsWith("[") && !string.IsNullOrEmpty(response))
            {
                message = dataContext.HttpResult != null && dataContext.HttpResult.WebException != null ? dataContext.HttpResult.WebException.Message : "The ContentType \"" + Contenttype.Trim() + "\" expect a JSON content in the response.";
                expt = true;
            }

            if (expt)
            {
                throw new ApplicationException("The content type (" + Contenttype.Trim() + ") of the interface response is different from the expected one. " + message);
            }
        }

        public string GetContent(ServiceInvokatorContext context)
        {
            // Only the first request value is used. An XmlNode is sent as its outer XML and a
            // string as it is; anything else, or no values at all, gives a null body.
            if (context.RequestValues != null && context.RequestValues.Length > 0)
            {
                object argument = context.RequestValues[0];
                XmlNode xmlArgument = argument as XmlNode;
                string jsonArgument = argument as string;

                if (argument != null && xmlArgument != null)
                {
                    return xmlArgument.OuterXml;
                }
                else if (jsonArgument != null)
                {
                    return jsonArgument;
                }
            }

            return null;
        }

        #endregion 
    }
}
