using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Xml;
using PrireNor.Defs.Authentication;
using PrireNor.Saml2.Configuration;
using PrireNor.Saml2.Constants;
using PrireNor.Saml2.Schema.Metadata;
using PrireNor.Saml2.Util;

namespace PrireNor.Saml2.Security
{
    /// <summary>
    /// Enveloped XML signatures of SAML messages (SAML core 5.4): exclusive canonicalization,
    /// one reference to the signed element's ID, the signature placed right after its Issuer.
    /// </summary>
    public static class XmlSignatureUtils
    {
        /// <summary>
        /// Signs the element whose ID is id (the message root) with the service provider's
        /// signing certificate. SHA1 signs with rsa-sha1; SHA256, and an unset algorithm, with
        /// rsa-sha256.
        /// </summary>
        public static void SignDocument(XmlDocument doc, string id, FederateSignaturegAlgorithm signingAlgorithm, SamlFederateOptions options, string activeDomain)
        {
            X509Certificate2 certificate = Saml2Config.GetConfig(options, activeDomain).SigningCertificate;
            bool sha1 = signingAlgorithm == FederateSignaturegAlgorithm.SHA1;

            SignedXml signedXml = new SignedXml(doc) { SigningKey = certificate.PrivateKey };
            signedXml.SignedInfo.CanonicalizationMethod = SignedXml.XmlDsigExcC14NTransformUrl;
            signedXml.SignedInfo.SignatureMethod = sha1 ? Saml2Constants.RsaSha1 : Saml2Constants.RsaSha256;

            Reference reference = new Reference("#" + id) { DigestMethod = sha1 ? Saml2Constants.Sha1 : Saml2Constants.Sha256 };
            reference.AddTransform(new XmlDsigEnvelopedSignatureTransform());
            reference.AddTransform(new XmlDsigExcC14NTransform());
            signedXml.AddReference(reference);

            KeyInfo keyInfo = new KeyInfo();
            keyInfo.AddClause(new KeyInfoX509Data(certificate));
            signedXml.KeyInfo = keyInfo;

            signedXml.ComputeSignature();
            XmlElement signature = (XmlElement)doc.ImportNode(signedXml.GetXml(), true);

            XmlElement signed = doc.DocumentElement;
            XmlElement issuer = signed.ChildNodes.OfType<XmlElement>().FirstOrDefault(e => e.LocalName == "Issuer" && e.NamespaceURI == Saml2Constants.Assertion);
            if (issuer != null)
            {
                signed.InsertAfter(signature, issuer);
            }
            else
            {
                signed.PrependChild(signature);
            }
        }

        /// <summary>
        /// True when the root element of doc carries a signature, over itself, that one of the
        /// given keys verifies.
        /// </summary>
        public static bool CheckSignature(XmlDocument doc, List<KeyDescriptor> keys)
        {
            return CheckSignature(doc.DocumentElement, keys.Where(k => k.Certificate != null).Select(k => k.Certificate.PublicKey.Key));
        }

        /// <summary>
        /// True when element has a ds:Signature child whose only reference is element itself (by
        /// its ID) and one of the keys verifies it. An unsigned element is not verified.
        /// </summary>
        public static bool CheckSignature(XmlElement element, IEnumerable<AsymmetricAlgorithm> keys)
        {
            XmlElement signature = element.ChildNodes.OfType<XmlElement>().FirstOrDefault(e => e.LocalName == "Signature" && e.NamespaceURI == Saml2Constants.XmlDSig);
            if (signature == null)
            {
                return false;
            }

            SignedXml signedXml = new SignedXml(element);
            signedXml.LoadXml(signature);

            string id = element.GetAttribute("ID");
            if (signedXml.SignedInfo.References.Count != 1 || ((Reference)signedXml.SignedInfo.References[0]).Uri != "#" + id || string.IsNullOrEmpty(id))
            {
                return false;
            }

            foreach (AsymmetricAlgorithm key in keys)
            {
                if (signedXml.CheckSignature(key))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
