/*
 * Builds the samlp:LogoutResponse XML. The constructor sets a fresh ID and the current UTC
 * instant. Callers set Issuer, Destination, InResponseTo and StatusCode before GetXml writes the
 * root attributes, the Issuer and a Status holding just one top-level StatusCode.
 */
using System;
using System.Globalization;
using System.Xml;
using PrireNor.Saml2.Constants;

namespace PrireNor.Saml2.ProtocolMessage
{
    /// <summary>
    /// The samlp:LogoutResponse this service provider sends back for the IdP's LogoutRequest.
    /// </summary>
    public class Saml2LogoutResponse
    {
        public Saml2LogoutResponse()
        {
            // "N" gives 32 hex digits without hyphens. The leading underscore keeps the ID from
            // starting with a digit, which xs:ID does not allow.
            ID = "_" + Guid.NewGuid().ToString("N");
            IssueInstant = DateTime.UtcNow;
        }

        public string ID { get; set; }

        public DateTime IssueInstant { get; set; }

        public string Issuer { get; set; }

        public string Destination { get; set; }

        public string InResponseTo { get; set; }

        /// <summary>
        /// The top-level status URI (Success, RequestDenied, ...).
        /// </summary>
        public string StatusCode { get; set; }

        public XmlDocument GetXml()
        {
            XmlDocument doc = new XmlDocument { PreserveWhitespace = true };
            XmlElement response = doc.CreateElement("samlp", "LogoutResponse", Saml2Constants.Protocol);
            response.SetAttribute("xmlns:saml", Saml2Constants.Assertion);
            response.SetAttribute("ID", ID);
            response.SetAttribute("Version", Saml2Constants.Version);
            response.SetAttribute("IssueInstant", IssueInstant.ToString(Saml2Constants.DateTimeFormat, CultureInfo.InvariantCulture));
            if (!string.IsNullOrEmpty(Destination))
            {
                response.SetAttribute("Destination", Destination);
            }
            // InResponseTo is written only when set, so it can tie this response to the request it
            // answers.
            if (!string.IsNullOrEmpty(InResponseTo))
            {
                response.SetAttribute("InResponseTo", InResponseTo);
            }
            doc.AppendChild(response);

            XmlElement issuer = doc.CreateElement("saml", "Issuer", Saml2Constants.Assertion);
            issuer.InnerText = Issuer;
            response.AppendChild(issuer);

            XmlElement status = doc.CreateElement("samlp", "Status", Saml2Constants.Protocol);
            XmlElement statusCode = doc.CreateElement("samlp", "StatusCode", Saml2Constants.Protocol);
            // StatusCode is written as given, with no nested code or status message.
            statusCode.SetAttribute("Value", StatusCode);
            status.AppendChild(statusCode);
            response.AppendChild(status);

            return doc;
        }
    }
}
