/*
 * Holds the last captured SOAP request and response text, filled in by CapturingMessageInspector.
 */
namespace PrireNor.Interop.ServiceInvokator.SoapMessageInspector
{
    public class InspectedSOAPMessages
    {
        public string Request { get; set; }
        public string Response { get; set; }
    }
}
