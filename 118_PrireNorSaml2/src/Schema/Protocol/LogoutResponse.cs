using System;
using System.Xml.Serialization;
using PrireNor.Saml2.Constants;
using PrireNor.Saml2.Schema.Core;

namespace PrireNor.Saml2.Schema.Protocol
{
    /// <summary>
    /// samlp:LogoutResponse as received from the IdP; InResponseTo is the ID of our
    /// LogoutRequest, which is the HTTP session id of the session that ended.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = Saml2Constants.Protocol)]
    [XmlRoot("LogoutResponse", Namespace = Saml2Constants.Protocol)]
    public class LogoutResponse
    {
        [XmlAttribute("ID")]
        public string ID { get; set; }

        [XmlAttribute("InResponseTo")]
        public string InResponseTo { get; set; }

        [XmlElement("Issuer", Namespace = Saml2Constants.Assertion)]
        public NameID Issuer { get; set; }

        [XmlElement("Status")]
        public Status Status { get; set; }
    }
}
