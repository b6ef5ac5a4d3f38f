/*
 * Emits the header through the two MessageHeader hooks. OnWriteStartHeader opens wsse:Security and
 * declares the wsse prefix. OnWriteHeaderContents then writes a UsernameToken holding the id, user
 * name and password given to the constructor, and the base class closes the Security element.
 */
using System.ServiceModel.Channels;
using System.Xml;

namespace PrireNor.Interop.ServiceInvokator.Security
{
    /// <summary>
    /// A WS-Security header carrying a UsernameToken with the password in plain text, for services
    /// that expect the credentials in the SOAP message ("PlainHeaderToken").
    /// </summary>
    public class SoapSecurityHeader : MessageHeader
    {
        private const string WsseNamespace = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd";
        private const string WsuNamespace = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd";
        /// <summary>
        /// This Type URI tells the receiver that the password is sent as given, not as a digest.
        /// </summary>
        private const string PasswordTextType = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-username-token-profile-1.0#PasswordText";

        private readonly string _id;
        private readonly string _userName;
        private readonly string _password;

        public SoapSecurityHeader(string id, string userName, string password)
        {
            _id = id;
            _userName = userName;
            _password = password;
        }

        public override string Name
        {
            get { return "Security"; }
        }

        public override string Namespace
        {
            get { return WsseNamespace; }
        }

        protected override void OnWriteStartHeader(XmlDictionaryWriter writer, MessageVersion messageVersion)
        {
            // Overriding this hook writes only the element and its prefix declaration, without the
            // header attributes the base implementation would add.
            writer.WriteStartElement("wsse", Name, Namespace);
            writer.WriteXmlnsAttribute("wsse", Namespace);
        }

        protected override void OnWriteHeaderContents(XmlDictionaryWriter writer, MessageVersion messageVersion)
        {
            writer.WriteStartElement("wsse", "UsernameToken", WsseNamespace);
            // The writer declares the wsu prefix where it is first used, since the start hook
            // declares only wsse.
            writer.WriteAttributeString("wsu", "Id", WsuNamespace, _id);
            writer.WriteElementString("wsse", "Username", WsseNamespace, _userName);
            writer.WriteStartElement("wsse", "Password", WsseNamespace);
            writer.WriteAttributeString("Type", PasswordTextType);
            writer.WriteString(_password);
            // The first call closes Password and the second closes UsernameToken; the Security
            // element is left open for the base to close.
            writer.WriteEndElement();
            writer.WriteEndElement();
        }
    }
}
