using System;
using System.Xml.Serialization;
using PrireNor.Saml2.Constants;

namespace PrireNor.Saml2.Schema.Core
{
    /// <summary>
    /// saml:NameIDType: a name (Value) and its Format. It is the type of the Subject's NameID and
    /// of Issuer.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = Saml2Constants.Assertion)]
    [XmlRoot("NameID", Namespace = Saml2Constants.Assertion)]
    public class NameID
    {
        [XmlAttribute("Format")]
        public string Format { get; set; }

        [XmlText]
        public string Value { get; set; }
    }
}
