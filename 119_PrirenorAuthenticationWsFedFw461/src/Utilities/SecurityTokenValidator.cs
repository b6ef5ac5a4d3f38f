/*
 * Turns the wresult of a WS-Federation sign-in into a ClaimsPrincipal and throws WsFedException
 * when any check fails. Validate parses the response, takes the first element inside
 * RequestedSecurityToken and picks SAML 1.1 or SAML 2.0 by its namespace. The checks then run in a
 * fixed order: signature against the metadata's certificates, issuer, then Conditions (validity
 * window and audience). Only after all of them pass are the claims read by that version's reader,
 * each stamped with the token's issuer.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Claims;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Xml;
using Prirenor.Authentication.WsFed.Fw461.Models;

namespace Prirenor.Authentication.WsFed.Fw461.Utilities
{
    /// <summary>
    /// Reads the SAML 1.1 or SAML 2.0 assertion of a WS-Trust RequestSecurityTokenResponse (the
    /// wresult of a sign-in response) and turns it into a principal once its signature (by one of the
    /// identity provider's signing certificates), issuer, validity period and audience are checked.
    /// </summary>
    public static class SecurityTokenValidator
    {
        public const string Saml11Namespace = "urn:oasis:names:tc:SAML:1.0:assertion";
        public const string Saml2Namespace = "urn:oasis:names:tc:SAML:2.0:assertion";
        public const string AuthenticationType = "Federation";

        /// <summary>Tolerated clock difference with the identity provider.</summary>
        public static readonly TimeSpan ClockSkew = TimeSpan.FromMinutes(5);

        public static ClaimsPrincipal Validate(string wresult, FederationMetadata metadata, string audience)
        {
            if (string.IsNullOrEmpty(wresult))
            {
                throw new WsFedException(WsFedFaultCodes.WResultNull, "The sign-in response has no wresult.");
            }
            XmlDocument document;
            try
            {
                // Malformed XML, including a document with a DTD, is rethrown as a GenericError
                // fault that carries the parser's message.
                document = XmlUtils.Load(wresult);
            }
            catch (XmlException e)
            {
                throw new WsFedException(WsFedFaultCodes.GenericError, "The wresult is not valid XML: " + e.Message, e);
            }

            // Either WS-Trust namespace is accepted, with the first one tried first, and only the
            // first RequestedSecurityToken in the document is used.
            XmlElement requestedToken = document.GetElementsByTagName("RequestedSecurityToken", "http://schemas.xmlsoap.org/ws/2005/02/trust").OfType<XmlElement>().FirstOrDefault()
                ?? document.GetElementsByTagName("RequestedSecurityToken", "http://docs.oasis-open.org/ws-sx/ws-trust/200512").OfType<XmlElement>().FirstOrDefault();
            // The token is the first child element, which skips the whitespace text nodes that
            // preserved formatting leaves around it.
            XmlElement assertion = requestedToken == null ? null : XmlUtils.FirstChildElement(requestedToken);
            if (assertion == null)
            {
                throw new WsFedException(WsFedFaultCodes.TokenNull, "The RequestSecurityTokenResponse holds no security token.");
            }
            // This flag drives every later version difference: the id attribute (ID or
            // AssertionID), where the issuer sits (element or attribute), the audience element
            // names and which claim reader runs.
            bool saml2 = assertion.NamespaceURI == Saml2Namespace;
            if (assertion.LocalName != "Assertion" || (!saml2 && assertion.NamespaceURI != Saml11Namespace))
            {
                throw new WsFedException(WsFedFaultCodes.GenericError, $"The security token {assertion.NamespaceURI}:{assertion.LocalName} is not a SAML assertion.");
            }

            // The signature is checked before anything else is read, so the issuer, conditions and
            // claims all come from content it covers.
            CheckSignature(assertion, saml2 ? assertion.GetAttribute("ID") : assertion.GetAttribute("AssertionID"), metadata.SigningCertificates);

            string issuer = saml2 ? XmlUtils.Child(assertion, "Issuer", Saml2Namespace)?.InnerText.Trim() : assertion.GetAttribute("Issuer");
            // When the metadata's Issuer is empty this comparison is skipped; otherwise the match
            // is exact and case-sensitive.
            if (!string.IsNullOrEmpty(metadata.Issuer) && !string.Equals(issuer, metadata.Issuer, StringComparison.Ordinal))
            {
                throw new WsFedException(WsFedFaultCodes.GenericError, $"The token issuer '{issuer}' is not the identity provider '{metadata.Issuer}'.");
            }
            // Conditions is looked up in the assertion's own namespace. A null result still
            // reaches CheckConditions, which then refuses the token for lack of an audience.
            CheckConditions(XmlUtils.Child(assertion, "Conditions", assertion.NamespaceURI), saml2, audience);

            List<Claim> claims = saml2 ? ReadSaml2Claims(assertion, issuer) : ReadSaml11Claims(assertion, issuer);
            if (claims.Count == 0)
            {
                throw new WsFedException(WsFedFaultCodes.PrincipalNull, "The token carries no claims.");
            }
            // The name is the name claim when the token has one, else the subject's name identifier.
            if (!claims.Any(c => c.Type == ClaimTypes.Name))
            {
                Claim nameIdentifier = claims.FirstOrDefault(c => c.Type == ClaimTypes.NameIdentifier);
                if (nameIdentifier != null)
                {
                    claims.Add(new Claim(ClaimTypes.Name, nameIdentifier.Value, ClaimValueTypes.String, issuer));
                }
            }
            // Naming ClaimTypes.Name and ClaimTypes.Role tells the identity which claims feed
            // Identity.Name and IsInRole. The non-empty authentication type makes IsAuthenticated
            // true.
            return new ClaimsPrincipal(new ClaimsIdentity(claims, AuthenticationType, ClaimTypes.Name, ClaimTypes.Role));
        }

        /// <summary>
        /// The assertion must hold one enveloped signature whose reference is the assertion itself,
        /// valid for one of the signing certificates of the metadata.
        /// </summary>
        private static void CheckSignature(XmlElement assertion, string assertionId, IEnumerable<X509Certificate2> certificates)
        {
            // Only a Signature that is a direct child of the assertion is found; one nested deeper
            // counts as unsigned.
            XmlElement signature = XmlUtils.Child(assertion, "Signature", SignedXml.XmlDsigNamespaceUrl);
            if (signature == null)
            {
                throw new WsFedException(WsFedFaultCodes.GenericError, "The token is not signed.");
            }
            var signedXml = new AssertionSignedXml(assertion);
            signedXml.LoadXml(signature);
            // Exactly one reference is accepted, and it must point at this assertion's id: an
            // assertion with ID "a1" needs Reference URI "#a1". A signature over some other
            // element is refused even if it verifies.
            if (signedXml.SignedInfo.References.Count != 1 || ((Reference)signedXml.SignedInfo.References[0]).Uri != "#" + assertionId)
            {
                throw new WsFedException(WsFedFaultCodes.GenericError, "The token signature does not cover the assertion.");
            }
            // Passing true checks only the cryptographic signature against each certificate's key,
            // not the certificate's chain or validity dates. Any one matching certificate is
            // enough.
            if (!certificates.Any(certificate => signedXml.CheckSignature(certificate, true)))
            {
                throw new WsFedException(WsFedFaultCodes.GenericError, "The token signature is not valid for the identity provider's signing certificates.");
            }
        }

        private static void CheckConditions(XmlElement conditions, bool saml2, string audience)
        {
            // Both bounds are widened by ClockSkew. With NotOnOrAfter at 10:00, a token is still
            // accepted at 10:04, because 10:04 minus 5 minutes is 09:59, and it is refused from
            // 10:05 on.
            DateTime now = DateTime.UtcNow;
            if (conditions != null)
            {
                // A missing NotBefore or NotOnOrAfter leaves that side unbounded. A value
                // ParseTime cannot read throws FormatException rather than WsFedException.
                string notBefore = conditions.GetAttribute("NotBefore");
                if (notBefore != string.Empty && ParseTime(notBefore) > now + ClockSkew)
                {
                    throw new WsFedException(WsFedFaultCodes.GenericError, $"The token is not valid before {notBefore}.");
                }
                string notOnOrAfter = conditions.GetAttribute("NotOnOrAfter");
                if (notOnOrAfter != string.Empty && ParseTime(notOnOrAfter) <= now - ClockSkew)
                {
                    throw new WsFedException(WsFedFaultCodes.GenericError, $"The token expired at {notOnOrAfter}.");
                }
            }
            // Child returns null for null conditions, so a token with no Conditions or no
            // restriction element fails the audience test. SAML 2.0 calls this element
            // AudienceRestriction, while SAML 1.1 calls it AudienceRestrictionCondition.
            XmlElement restriction = XmlUtils.Child(conditions, saml2 ? "AudienceRestriction" : "AudienceRestrictionCondition", conditions?.NamespaceURI);
            // Only direct Audience children of the first restriction element are compared, trimmed
            // and case-sensitive, and one match suffices.
            bool audienceFound = restriction != null && restriction.ChildNodes.OfType<XmlElement>()
                .Any(a => a.LocalName == "Audience" && string.Equals(a.InnerText.Trim(), audience, StringComparison.Ordinal));
            if (!audienceFound)
            {
                throw new WsFedException(WsFedFaultCodes.GenericError, $"The token is not issued for the audience '{audience}'.");
            }
        }

        private static DateTime ParseTime(string value)
        {
            // A value with an offset is converted to UTC and one without an offset is taken as
            // UTC, so comparisons with DateTime.UtcNow are like for like.
            return DateTime.Parse(value, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
        }

        private static List<Claim> ReadSaml11Claims(XmlElement assertion, string issuer)
        {
            var claims = new List<Claim>();
            // Every SAML 1.1 child element is visited because any statement kind can carry a
            // Subject. The first NameIdentifier found becomes the only NameIdentifier claim.
            foreach (XmlElement statement in assertion.ChildNodes.OfType<XmlElement>().Where(e => e.NamespaceURI == Saml11Namespace))
            {
                XmlElement nameIdentifier = XmlUtils.Child(XmlUtils.Child(statement, "Subject", Saml11Namespace), "NameIdentifier", Saml11Namespace);
                if (nameIdentifier != null && !claims.Any(c => c.Type == ClaimTypes.NameIdentifier))
                {
                    claims.Add(new Claim(ClaimTypes.NameIdentifier, nameIdentifier.InnerText.Trim(), ClaimValueTypes.String, issuer));
                }
                if (statement.LocalName != "AttributeStatement")
                {
                    continue;
                }
                foreach (XmlElement attribute in statement.ChildNodes.OfType<XmlElement>().Where(e => e.LocalName == "Attribute"))
                {
                    // The type joins AttributeNamespace, with trailing slashes trimmed, and
                    // AttributeName with one slash: namespace "a/b/" and name "role" give
                    // "a/b/role".
                    string type = attribute.GetAttribute("AttributeNamespace").TrimEnd('/') + "/" + attribute.GetAttribute("AttributeName");
                    claims.AddRange(ReadValues(attribute, type, issuer));
                }
            }
            return claims;
        }

        private static List<Claim> ReadSaml2Claims(XmlElement assertion, string issuer)
        {
            var claims = new List<Claim>();
            XmlElement nameId = XmlUtils.Child(XmlUtils.Child(assertion, "Subject", Saml2Namespace), "NameID", Saml2Namespace);
            if (nameId != null)
            {
                claims.Add(new Claim(ClaimTypes.NameIdentifier, nameId.InnerText.Trim(), ClaimValueTypes.String, issuer));
            }
            foreach (XmlElement statement in assertion.ChildNodes.OfType<XmlElement>().Where(e => e.LocalName == "AttributeStatement" && e.NamespaceURI == Saml2Namespace))
            {
                foreach (XmlElement attribute in statement.ChildNodes.OfType<XmlElement>().Where(e => e.LocalName == "Attribute"))
                {
                    claims.AddRange(ReadValues(attribute, attribute.GetAttribute("Name"), issuer));
                }
            }
            return claims;
        }

        private static IEnumerable<Claim> ReadValues(XmlElement attribute, string type, string issuer)
        {
            // Each AttributeValue child becomes one claim with its text untrimmed, and an
            // attribute with no values adds nothing.
            return attribute.ChildNodes.OfType<XmlElement>().Where(e => e.LocalName == "AttributeValue")
                .Select(value => new Claim(type, value.InnerText, ClaimValueTypes.String, issuer));
        }

        /// <summary>
        /// SignedXml finds references by Id/ID attributes only; a SAML 1.1 assertion is named by its
        /// AssertionID.
        /// </summary>
        private class AssertionSignedXml : SignedXml
        {
            public AssertionSignedXml(XmlElement element) : base(element)
            {
            }

            public override XmlElement GetIdElement(XmlDocument document, string idValue)
            {
                // The base lookup runs first. Only when it finds nothing is every element of the
                // document scanned in order, returning the first whose AssertionID equals the
                // reference value.
                return base.GetIdElement(document, idValue)
                    ?? document.GetElementsByTagName("*").OfType<XmlElement>().FirstOrDefault(e => e.GetAttribute("AssertionID") == idValue);
            }
        }
    }
}
