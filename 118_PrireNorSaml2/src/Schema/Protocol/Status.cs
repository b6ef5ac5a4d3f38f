using System;
using System.Xml.Serialization;
using PrireNor.Saml2.Constants;

namespace PrireNor.Saml2.Schema.Protocol
{
    /// <summary>
    /// samlp:Status of a response: the top-level StatusCode and the optional StatusMessage.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = Saml2Constants.Protocol)]
    [XmlRoot("Status", Namespace = Saml2Constants.Protocol)]
    public class Status
    {
        [XmlElement("StatusCode")]
        public StatusCode StatusCode { get; set; }

        /// <summary>
        /// Empty, not null, when the IdP sends no message, so callers can search it directly.
        /// </summary>
        [XmlElement("StatusMessage")]
        public string StatusMessage { get; set; } = string.Empty;
    }

    /// <summary>
    /// samlp:StatusCode: the status URI and the optional second-level code.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = Saml2Constants.Protocol)]
    public class StatusCode
    {
        [XmlAttribute("Value")]
        public string Value { get; set; }

        [XmlElement("StatusCode")]
        public StatusCode SubStatusCode { get; set; }
    }
}
