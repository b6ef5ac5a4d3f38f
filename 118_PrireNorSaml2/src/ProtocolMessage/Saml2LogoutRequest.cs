/*
 * Builds the samlp:LogoutRequest XML from settable properties. GetDefault fills ID, Issuer (the
 * service provider ID configured for the active domain), IssueInstant and the subject NameID;
 * callers may then set Destination, Reason and SessionIndex before calling GetXml. GetXml writes
 * the children in schema order: Issuer, then NameID or EncryptedID, then SessionIndex. Optional
 * attributes and SessionIndex are left out when null or empty. For encryption, the NameID is first
 * built in the document, then encrypted by EncryptElement and swapped for an EncryptedID in the
 * same place, so the order holds.
 */
using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Xml;
using PrireNor.Defs.Authentication;
using PrireNor.Saml2.Configuration;
using PrireNor.Saml2.Constants;
using PrireNor.Saml2.Exceptions;
using PrireNor.Saml2.Schema.Core;
using PrireNor.Saml2.Util;

namespace PrireNor.Saml2.ProtocolMessage
{
    /// <summary>
    /// The samlp:LogoutRequest this service provider sends to the IdP to end a user's session.
    /// </summary>
    public class Saml2LogoutRequest
    {
        public string ID { get; set; }

        public string Issuer { get; set; }

        public DateTime IssueInstant { get; set; }

        public string Destination { get; set; }

        public string Reason { get; set; }

        public NameID SubjectToLogOut { get; set; }

        /// <summary>
        /// The IdP session to end; not sent when empty.
        /// </summary>
        public string SessionIndex { get; set; }

        /// <summary>
        /// The request's ID is the session's HTTP session id, so the IdP's LogoutResponse
        /// (InResponseTo) names the session to remove.
        /// </summary>
        public static Saml2LogoutRequest GetDefault(string httpSessionId, string nameId, SamlFederateOptions options, string activeDomain)
        {
            // Destination, Reason, SessionIndex and the NameID Format stay null here, so GetXml
            // omits them unless the caller sets them afterwards.
            return new Saml2LogoutRequest
            {
                ID = httpSessionId,
                Issuer = Saml2Config.GetConfig(options, activeDomain).ServiceProvider.ID,
                IssueInstant = DateTime.UtcNow,
                SubjectToLogOut = new NameID { Value = nameId }
            };
        }

        /// <summary>
        /// With encrypt the NameID goes as a saml:EncryptedID: AES-256-CBC under a new key, the
        /// key RSA-OAEP encrypted for the IdP's encryption certificate.
        /// </summary>
        public XmlDocument GetXml(bool encrypt, IdPEndPoint idpEndpoint, SamlFederateOptions options, string activeDomain)
        {
            XmlDocument doc = new XmlDocument { PreserveWhitespace = true };
            XmlElement request = doc.CreateElement("samlp", "LogoutRequest", Saml2Constants.Protocol);
            // Declaring the saml prefix once on the root lets the saml-namespaced children use it
            // without each carrying its own namespace declaration.
            request.SetAttribute("xmlns:saml", Saml2Constants.Assertion);
            request.SetAttribute("ID", ID);
            request.SetAttribute("Version", Saml2Constants.Version);
            // The invariant culture keeps the timestamp text the same whatever the thread culture
            // is.
            request.SetAttribute("IssueInstant", IssueInstant.ToString(Saml2Constants.DateTimeFormat, CultureInfo.InvariantCulture));
            if (!string.IsNullOrEmpty(Destination))
            {
                request.SetAttribute("Destination", Destination);
            }
            if (!string.IsNullOrEmpty(Reason))
            {
                request.SetAttribute("Reason", Reason);
            }
            doc.AppendChild(request);

            XmlElement issuer = doc.CreateElement("saml", "Issuer", Saml2Constants.Assertion);
            issuer.InnerText = Issuer;
            request.AppendChild(issuer);

            XmlElement nameId = doc.CreateElement("saml", "NameID", Saml2Constants.Assertion);
            // SubjectToLogOut must not be null here, or this line throws NullReferenceException.
            // An empty Format leaves the attribute out.
            if (!string.IsNullOrEmpty(SubjectToLogOut.Format))
            {
                nameId.SetAttribute("Format", SubjectToLogOut.Format);
            }
            nameId.InnerText = SubjectToLogOut.Value;
            request.AppendChild(nameId);

            // The key is looked up only when encrypting. A null key throws before the plain NameID
            // is replaced, so no half-encrypted request is returned.
            if (encrypt)
            {
                AsymmetricAlgorithm key = Saml2Utils.GetEncryptionKeyFromIdpEndpoint(idpEndpoint, options, activeDomain);
                if (key == null)
                {
                    throw new Saml2EncryptionKeyNotFoundException();
                }

                XmlElement encryptedId = doc.CreateElement("saml", "EncryptedID", Saml2Constants.Assertion);
                // EncryptedData.GetXml builds its element in a separate XmlDocument, so it must be
                // imported before it is appended. The cast throws InvalidCastException when the
                // IdP key is not RSA. ReplaceChild keeps EncryptedID at the position NameID held.
                encryptedId.AppendChild(doc.ImportNode(EncryptElement(nameId, (RSA)key), true));
                request.ReplaceChild(encryptedId, nameId);
            }

            // SessionIndex is appended last, so it follows the identifier even after the NameID
            // has been replaced.
            if (!string.IsNullOrEmpty(SessionIndex))
            {
                XmlElement sessionIndex = doc.CreateElement("samlp", "SessionIndex", Saml2Constants.Protocol);
                sessionIndex.InnerText = SessionIndex;
                request.AppendChild(sessionIndex);
            }

            return doc;
        }

        /// <summary>
        /// Each call makes a fresh random 256-bit key, and RijndaelManaged's default 128-bit block
        /// makes it AES-256-CBC. EncryptKey with true wraps that key with RSA-OAEP. EncryptData
        /// with false encrypts the whole element, tags included, which matches Type Element, and
        /// the IV it uses goes at the front of the cipher value. The EncryptedKey is carried inside
        /// the EncryptedData's KeyInfo, and the using disposes the session key once the XML is
        /// built.
        /// </summary>
        private static XmlElement EncryptElement(XmlElement element, RSA key)
        {
            using (RijndaelManaged sessionKey = new RijndaelManaged { KeySize = 256 })
            {
                EncryptedKey encryptedKey = new EncryptedKey
                {
                    CipherData = new CipherData(EncryptedXml.EncryptKey(sessionKey.Key, key, true)),
                    EncryptionMethod = new EncryptionMethod(EncryptedXml.XmlEncRSAOAEPUrl)
                };

                EncryptedData encryptedData = new EncryptedData
                {
                    Type = EncryptedXml.XmlEncElementUrl,
                    EncryptionMethod = new EncryptionMethod(EncryptedXml.XmlEncAES256Url),
                    CipherData = new CipherData(new EncryptedXml().EncryptData(element, sessionKey, false))
                };
                encryptedData.KeyInfo.AddClause(new KeyInfoEncryptedKey(encryptedKey));
                return encryptedData.GetXml();
            }
        }
    }
}
