using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace PrireNor.Interop.ServiceInvokator.SoapMessageInspector
{
    /// <summary>
    /// Adds a CapturingMessageInspector to the client runtime, so the request and the reply of each
    /// call are kept in the given InspectedSOAPMessages.
    /// </summary>
    public class CapturingEndpointBehavior : IEndpointBehavior
    {
        public InspectedSOAPMessages SoapMessages { get; set; }

        public CapturingEndpointBehavior(InspectedSOAPMessages soapMessages)
        {
            this.SoapMessages = soapMessages;
        }

        #region Implementation of IEndpointBehavior

        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
            clientRuntime.MessageInspectors.Add(new CapturingMessageInspector(this.SoapMessages));
        }

        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
        }

        public void Validate(ServiceEndpoint endpoint)
        {
        }

        #endregion
    }
}
