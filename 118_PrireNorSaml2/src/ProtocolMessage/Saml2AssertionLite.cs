using System;
using System.Xml.Serialization;
using PrireNor.Saml2.Schema.Core;

namespace PrireNor.Saml2.ProtocolMessage
{
    /// <summary>
    /// What a session keeps of its assertion (stored with the session): the subject, which the
    /// logout request names.
    /// </summary>
    [Serializable]
    [XmlRoot("Saml2AssertionLite")]
    public class Saml2AssertionLite
    {
        public NameID Subject { get; set; }

        public static Saml2AssertionLite ToLite(Saml2Assertion assertion)
        {
            return new Saml2AssertionLite { Subject = assertion.Subject };
        }
    }
}
