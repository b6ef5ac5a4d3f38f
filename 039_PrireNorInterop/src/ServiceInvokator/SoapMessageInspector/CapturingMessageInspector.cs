/*
 * Records the text of each outgoing SOAP request and incoming reply into a shared
 * InspectedSOAPMessages object. For SOAP 1.1 replies, it removes every env:mustUnderstand
 * attribute and rebuilds the reply from the edited XML, so the client processes the edited message
 * and the stored response matches it. Other reply versions are stored as their ToString text and
 * passed on unchanged. BeforeSendRequest returns null correlation state, and AfterReceiveReply
 * does not use it.
 */
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using System.Text;
using System.Xml;

namespace PrireNor.Interop.ServiceInvokator.SoapMessageInspector
{
    public class CapturingMessageInspector : IClientMessageInspector
    {
        public InspectedSOAPMessages SoapMessages { get; set; }

        public CapturingMessageInspector(InspectedSOAPMessages soapMessages)
        {
            this.SoapMessages = soapMessages;
        }

        #region Implementation of IClientMessageInspector

        public void AfterReceiveReply(ref Message reply, object correlationState)
        {
            string response = reply.ToString();
            if (reply.Version == MessageVersion.Soap11)
            {
                response = RemoveMustUnderstandAttribute(reply);
                XmlDictionaryReader reader = XmlDictionaryReader.CreateTextReader(Encoding.UTF8.GetBytes(response), XmlDictionaryReaderQuotas.Max);

                var loadedReply = Message.CreateMessage(reader, int.MaxValue, reply.Version);
                reply = loadedReply;
                this.SoapMessages.Response = response;
            }
            else
            {
                this.SoapMessages.Response = response;
            }
        }

        /// <summary>
        /// Removes the must understand attribute.
        /// </summary>
        /// <param name="reply">The reply.</param>
        /// <returns></returns>
        private string RemoveMustUnderstandAttribute(Message reply)
        {
            // According SOAP 1.2 SMTP the mustUnderstand is not longer used.
            XmlDocument doc = new XmlDocument { XmlResolver = null };
            doc.LoadXml(reply.ToString());

            XmlNamespaceManager nsManager = new XmlNamespaceManager(doc.NameTable);
            nsManager.AddNamespace("env", "http://schemas.xmlsoap.org/soap/envelope/");

            // Selects mustUnderstand attributes in the SOAP 1.1 envelope namespace on any element
            // of the document.
            XmlNodeList mustUnderstandAttributes = doc.SelectNodes("/descendant-or-self::node()/child::*/attribute::env:mustUnderstand", nsManager);
            if (mustUnderstandAttributes != null && mustUnderstandAttributes.Count > 0)
            {
                for (int i = 0; i < mustUnderstandAttributes.Count; i++)
                {
                    ((XmlAttribute)mustUnderstandAttributes[i]).OwnerElement.Attributes.Remove(((XmlAttribute)mustUnderstandAttributes[i]));
                }
            }
            return doc.OuterXml;
        }

        public object BeforeSendRequest(ref Message request, IClientChannel channel)
        {
            this.SoapMessages.Request = request.ToString();
            return null;
        }

        #endregion
    }
}
