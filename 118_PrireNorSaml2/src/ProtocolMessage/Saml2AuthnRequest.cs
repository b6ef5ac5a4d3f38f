using System;
using System.Globalization;
using System.Xml;
using PrireNor.Defs.Authentication;
using PrireNor.Saml2.Configuration;
using PrireNor.Saml2.Constants;

namespace PrireNor.Saml2.ProtocolMessage
{
    /// <summary>
    /// The samlp:AuthnRequest this service provider sends to the IdP to sign a user in.
    /// </summary>
    public class Saml2AuthnRequest
    {
        public string ID { get; set; }

        public string Issuer { get; set; }

        public DateTime IssueInstant { get; set; }

        public string Destination { get; set; }

        public bool ForceAuthn { get; set; }

        /// <summary>
        /// The binding the IdP is to answer with; not sent when empty.
        /// </summary>
        public string ProtocolBinding { get; set; }

        public string NameIDPolicyFormat { get; set; }

        /// <summary>
        /// A new request (new ID, issued now) from this service provider, asking for a NameID of
        /// the given format, which the IdP may create.
        /// </summary>
        public static Saml2AuthnRequest GetDefault(SamlFederateOptions options, string activeDomain, string nameIDPolicyFormat)
        {
            return new Saml2AuthnRequest
            {
                ID = "_" + Guid.NewGuid().ToString("N"),
                Issuer = Saml2Config.GetConfig(options, activeDomain).ServiceProvider.ID,
                IssueInstant = DateTime.UtcNow,
                NameIDPolicyFormat = nameIDPolicyFormat
            };
        }

        public XmlDocument GetXml()
        {
            XmlDocument doc = new XmlDocument { PreserveWhitespace = true };
            XmlElement request = doc.CreateElement("samlp", "AuthnRequest", Saml2Constants.Protocol);
            request.SetAttribute("xmlns:saml", Saml2Constants.Assertion);
            request.SetAttribute("ID", ID);
            request.SetAttribute("Version", Saml2Constants.Version);
            request.SetAttribute("IssueInstant", IssueInstant.ToString(Saml2Constants.DateTimeFormat, CultureInfo.InvariantCulture));
            if (!string.IsNullOrEmpty(Destination))
            {
                request.SetAttribute("Destination", Destination);
            }
            if (ForceAuthn)
            {
                request.SetAttribute("ForceAuthn", "true");
            }
            if (!string.IsNullOrEmpty(ProtocolBinding))
            {
                request.SetAttribute("ProtocolBinding", ProtocolBinding);
            }
            doc.AppendChild(request);

            XmlElement issuer = doc.CreateElement("saml", "Issuer", Saml2Constants.Assertion);
            issuer.InnerText = Issuer;
            request.AppendChild(issuer);

            XmlElement nameIdPolicy = doc.CreateElement("samlp", "NameIDPolicy", Saml2Constants.Protocol);
            if (!string.IsNullOrEmpty(NameIDPolicyFormat))
            {
                nameIdPolicy.SetAttribute("Format", NameIDPolicyFormat);
            }
            nameIdPolicy.SetAttribute("AllowCreate", "true");
            request.AppendChild(nameIdPolicy);

            return doc;
        }
    }
}
