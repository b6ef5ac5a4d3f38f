/*
 * Calls the SOAP operation through the injected service invoker, passing the request body values
 * and header values built by the earlier commands. The returned response values and output headers
 * are stored on the model for the response readers. On failure it rethrows when the instance's
 * error action is ThrowEx or its transition id is zero. Otherwise the exception and the transition
 * id go to InterfaceUtils.ThrowInterfaceException.
 */
using System;
using PrireNor.WFES.Interfaces.Model;
using PrireNor.Defs;
using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using PrireNor.Interop.ServiceInvokator;

namespace PrireNor.WFES.Interfaces.ServiceCommands
{
    class SOAPInvokationCommand : ICommand
    {
        private WebServiceDataModel _model;
        private InterfaceUtils _utils;

        public SOAPInvokationCommand(WebServiceDataModel model)
        {
            _model = model;
            _utils = new InterfaceUtils(model);
        }

        public void Execute()
        {
            try
            {
                // Invoke web service method using IServiceInvokator
                var context = new ServiceInvokatorContext
                                {
                                    Url = _model.InterfaceInstance.Interface.WSUrl,
                                    EndpointUrl = _model.InterfaceInstance.EndPointUrl,
                                    MethodName = _model.InterfaceInstance.Interface.WSMethod,
                                    RequestValues = _model.RequestValues,
                                    UserName = _model.InterfaceInstance.Interface.WSUserName,
                                    Password = _model.InterfaceInstance.Interface.WSPassword,
                                    Domain = _model.InterfaceInstance.Interface.WSDomain,
                                    RequestHeaderValues = _model.RequestHeaderValues,
                                    TimeOut = _model.TimeOut,
                                    ThresholdTime = _model.ThresholdTime,
                                    ProjectName = _model.ProjectName,
                                    ServerName = _model.ServerName,
                                    OutputHeaderValues = null 
                                };
                                
                _model.ResponseValues = ServiceLocator.GlobalLazyComponentForLegacyCode<IServiceInvokator>.Service.Invoke(context);
                // Output headers are read from the context object after Invoke returns; if the
                // invoker leaves them null, SOAPResponseHeaderXmlReader does nothing.
                _model.ResponseHeaderValues = context.OutputHeaderValues;                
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
    }
}
