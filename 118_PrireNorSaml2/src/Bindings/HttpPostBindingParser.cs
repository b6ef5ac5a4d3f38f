using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Xml;
using PrireNor.Saml2.Constants;
using PrireNor.Saml2.Schema.Metadata;
using PrireNor.Saml2.Schema.Protocol;
using PrireNor.Saml2.Security;
using PrireNor.Saml2.Util;

namespace PrireNor.Saml2.Bindings
{
    /// <summary>
    /// Reads a message of the HTTP-POST binding: the base64 SAMLRequest or SAMLResponse field and
    /// RelayState. The message is signed inside its XML.
    /// </summary>
    public class HttpPostBindingParser
    {
        private readonly XmlDocument _document;
        private LogoutRequest _logoutRequest;

        public HttpPostBindingParser(HttpContext context)
        {
            string message = context.Request.Params["SAMLRequest"] ?? context.Request.Params["SAMLResponse"];
            Message = Encoding.UTF8.GetString(Convert.FromBase64String(message));
            RelayState = context.Request.Params["RelayState"];

            _document = new XmlDocument { XmlResolver = null, PreserveWhitespace = true };
            _document.LoadXml(Message);
        }

        public string Message { get; private set; }

        public string RelayState { get; private set; }

        /// <summary>
        /// The message as a LogoutRequest (a SAMLRequest from the IdP); null for another message.
        /// </summary>
        public LogoutRequest LogoutRequest
        {
            get
            {
                if (_logoutRequest == null && _document.DocumentElement.LocalName == "LogoutRequest")
                {
                    _logoutRequest = Serialization.DeserializeFromXmlString<LogoutRequest>(Message);
                }
                return _logoutRequest;
            }
        }

        public bool IsSigned()
        {
            return _document.DocumentElement.ChildNodes.OfType<XmlElement>().Any(e => e.LocalName == "Signature" && e.NamespaceURI == Saml2Constants.XmlDSig);
        }

        public bool CheckSignature(List<KeyDescriptor> keys)
        {
            return XmlSignatureUtils.CheckSignature(_document, keys);
        }
    }
}
