/*
 * Sends the prepared request to the configured REST endpoint and stores the reply as the only
 * entry of the model's ResponseValues. The body is the first request value built by
 * RequestXmlWriter. The command resolves the HTTP method, builds the full URL from the scope and
 * query parameters, and calls the injected integration invoker with the interface's credentials,
 * timeout and threshold. Failures are rethrown when the instance's error action is ThrowEx or its
 * transition id is zero; otherwise they go with the transition id to InterfaceUtils.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrireNor.WFES.Interfaces.Model;
using PrireNor.Defs;
using Prirenor.Injection;
using Prirenor.BusinessEntities.Systems;
using RestServiceVO = PrireNor.Interop.CRestService;
using System.Net;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using PrireNor.Interop.ServiceInvokator;
using PrireNor.WFES.Interfaces.DataServices;

namespace PrireNor.WFES.Interfaces.ServiceCommands
{
    class RESTInvokationCommand : ICommand
    {
        private WebServiceDataModel _model;
        private InterfaceUtils _utils;

        public RESTInvokationCommand(WebServiceDataModel model)
        {
            _model = model;
            _utils = new InterfaceUtils(model);
        }

        public void Execute()
        {
            try
            {
                string content = GetContent();
                HttpMethod method = _utils.GetHpptMethod(_model.InterfaceInstance.RESTMethod);
                // The list is reset before the call, so a failed call leaves it empty instead of
                // holding an earlier reply.
                _model.ResponseValues = new List<Object>();

                // Build full URl 
                _utils.buildFullURL(_model.Scope, _model.InterfaceInstance.getQueryParams().ToArray(), _model.InterfaceInstance.Interface.WSUrl, _model.InterfaceInstance.RESTServiceURL, _model.XPathContext);

                // Setup the Network credentials
                NetworkCredential credentials = new NetworkCredential(
                    _model.InterfaceInstance.Interface.WSUserName,
                    _model.InterfaceInstance.Interface.WSPassword,
                    _model.InterfaceInstance.Interface.WSDomain);

                RestServiceVO serviceVO = new RestServiceVO(
                    _model.FullRESTURL, ContentType.XML, this._model.InterfaceInstance.Interface.ContentType, credentials, null);


               // Invoke the REST service and append the result in model
                HttpResult httpResult = new HttpResult();

                // The returned string is stored as it is; RESTResponseReader parses it later.
                string serviceResult = ServiceLocator.GlobalLazyComponentForLegacyCode<IIntegrationServiceInvokator>.Service.InvokeRest(
                    serviceVO, method, content, _model.TimeOut, _model.ThresholdTime, httpResult);

                _model.ResponseValues.Add(serviceResult);               

            }
            catch (Exception ex)
            {
                // A transition id of zero forces the rethrow whatever OnErrorAction says.
                if (_model.InterfaceInstance.OnErrorAction == EInterfaceAction.ThrowEx ||
                    _model.InterfaceInstance.TransitionId == 0)
                {
                    throw ex;
                }
                _utils.ThrowInterfaceException(_model.InterfaceInstance.TransitionId, BaseApplicationException.ENumberError.WebServiceException, ex);
            }
        }

        /// <summary>
        /// Gets the content from RequestValue model without checking any parameters
        /// </summary>
        /// <returns>The content values</returns>
        private String GetContent()
        {            
            // Only the first request value is used, and only when it is an XmlNode; a string, a
            // number or a missing value gives a null body.
            if (_model.RequestValues != null && _model.RequestValues.Length > 0)
            {
                object request = _model.RequestValues[0];
                if (request is System.Xml.XmlNode)
                {
                    return (request as System.Xml.XmlNode).OuterXml;                                
                }
            }
            return null;
        }

    }
}
