using System;
using System.Xml.Serialization;
using PrireNor.Saml2.Constants;
using PrireNor.Saml2.Schema.Core;

namespace PrireNor.Saml2.Schema.Protocol
{
    /// <summary>
    /// samlp:LogoutRequest as received from the IdP (single logout started there).
    /// </summary>
    [Serializable]
    [XmlType(Namespace = Saml2Constants.Protocol)]
    [XmlRoot("LogoutRequest", Namespace = Saml2Constants.Protocol)]
    public class LogoutRequest
    {
        [XmlAttribute("ID")]
        public string ID { get; set; }

        [XmlElement("Issuer", Namespace = Saml2Constants.Assertion)]
        public NameID Issuer { get; set; }

        [XmlElement("NameID", Namespace = Saml2Constants.Assertion)]
        public NameID NameID { get; set; }

        /// <summary>
        /// The sessions to end; null when the request names none (then every session of the
        /// subject ends).
        /// </summary>
        [XmlElement("SessionIndex")]
        public string[] SessionIndex { get; set; }
    }
}
