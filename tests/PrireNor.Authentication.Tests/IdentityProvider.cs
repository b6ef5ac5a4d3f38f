/*
 * Acts as the identity provider in WS-Federation sign-in tests. The constructor writes metadata
 * that names the provider and publishes the shared certificate for the relying party to trust.
 * SignInResponse builds an assertion as text, signs it with an enveloped XML signature and wraps
 * it in a token response. Tests can pass their own SigningKey to sign with a certificate the
 * metadata does not list, or a past notOnOrAfter to get an expired token. Dispose removes the
 * metadata file.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Xml;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.X509;

namespace PrireNor.Authentication.Tests
{
    /// <summary>
    /// The identity provider's side of WS-Federation, for the tests: a signing certificate made in
    /// memory, its FederationMetadata.xml in a temp file, and sign-in responses (a
    /// RequestSecurityTokenResponse holding a signed SAML assertion) as it posts them back.
    /// </summary>
    internal sealed class IdentityProvider : IDisposable
    {
        /// <summary>
        /// Written both as the metadata's entityID and as each assertion's issuer, so the two
        /// agree.
        /// </summary>
        public const string EntityId = "http://idp.test/adfs/services/trust";
        public const string PassiveEndpoint = "https://idp.test/adfs/ls/";

        /// <summary>
        /// The 2048-bit RSA key and its certificate are generated once per process and shared by
        /// every instance, so all metadata files publish the same certificate.
        /// </summary>
        private static readonly Lazy<SigningKey> IdpKey = new Lazy<SigningKey>(() => new SigningKey("CN=idp.test"));

        public IdentityProvider()
        {
            Key = IdpKey.Value;
            // A fresh GUID in the name keeps instances from sharing or deleting each other's file.
            MetadataPath = Path.Combine(Path.GetTempPath(), "wsfed-metadata-" + Guid.NewGuid().ToString("N") + ".xml");
            // One security token service role, with a signing KeyDescriptor holding the
            // certificate's DER encoding in base64, and the passive endpoint.
            File.WriteAllText(MetadataPath,
                "<EntityDescriptor xmlns=\"urn:oasis:names:tc:SAML:2.0:metadata\" entityID=\"" + EntityId + "\">" +
                "<RoleDescriptor xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:fed=\"http://docs.oasis-open.org/wsfed/federation/200706\" xsi:type=\"fed:SecurityTokenServiceType\" protocolSupportEnumeration=\"http://docs.oasis-open.org/wsfed/federation/200706\">" +
                "<KeyDescriptor use=\"signing\"><KeyInfo xmlns=\"http://www.w3.org/2000/09/xmldsig#\"><X509Data><X509Certificate>" +
                Convert.ToBase64String(Key.Certificate.Export(X509ContentType.Cert)) +
                "</X509Certificate></X509Data></KeyInfo></KeyDescriptor>" +
                "<fed:PassiveRequestorEndpoint><EndpointReference xmlns=\"http://www.w3.org/2005/08/addressing\"><Address>" + PassiveEndpoint + "</Address></EndpointReference></fed:PassiveRequestorEndpoint>" +
                "</RoleDescriptor></EntityDescriptor>");
        }

        public SigningKey Key { get; }

        public string MetadataPath { get; }

        /// <summary>
        /// The wresult of a sign-in response: a SAML 2.0 or 1.1 assertion for the audience naming the
        /// user, signed with <paramref name="signer"/> (the provider's certificate when null).
        /// </summary>
        public string SignInResponse(string audience, string name, bool saml2 = true, SigningKey signer = null, DateTime? notOnOrAfter = null)
        {
            // Prefixed because an XML ID must not start with a digit, which a GUID's hex text may.
            string id = "_" + Guid.NewGuid().ToString("N");
            // Backdated one minute so the assertion is already in force when it is checked; it
            // also serves as the issue instant.
            string notBefore = DateTime.UtcNow.AddMinutes(-1).ToString("yyyy-MM-ddTHH:mm:ssZ");
            string expires = (notOnOrAfter ?? DateTime.UtcNow.AddHours(1)).ToString("yyyy-MM-ddTHH:mm:ssZ");
            // SAML 2.0 names the user in the subject's NameID and adds an email attribute. SAML
            // 1.1 keeps issuer and id as attributes of the assertion, puts the subject inside the
            // attribute statement and carries the name as a "name" claim.
            string assertion = saml2
                ? "<saml:Assertion xmlns:saml=\"urn:oasis:names:tc:SAML:2.0:assertion\" ID=\"" + id + "\" Version=\"2.0\" IssueInstant=\"" + notBefore + "\">" +
                  "<saml:Issuer>" + EntityId + "</saml:Issuer>" +
                  "<saml:Subject><saml:NameID>" + name + "</saml:NameID></saml:Subject>" +
                  "<saml:Conditions NotBefore=\"" + notBefore + "\" NotOnOrAfter=\"" + expires + "\"><saml:AudienceRestriction><saml:Audience>" + audience + "</saml:Audience></saml:AudienceRestriction></saml:Conditions>" +
                  "<saml:AttributeStatement><saml:Attribute Name=\"http://schemas.xmlsoap.org/ws/2005/05/identity/claims/emailaddress\"><saml:AttributeValue>ana@corp.test</saml:AttributeValue></saml:Attribute></saml:AttributeStatement>" +
                  "</saml:Assertion>"
                : "<saml:Assertion xmlns:saml=\"urn:oasis:names:tc:SAML:1.0:assertion\" MajorVersion=\"1\" MinorVersion=\"1\" AssertionID=\"" + id + "\" Issuer=\"" + EntityId + "\" IssueInstant=\"" + notBefore + "\">" +
                  "<saml:Conditions NotBefore=\"" + notBefore + "\" NotOnOrAfter=\"" + expires + "\"><saml:AudienceRestrictionCondition><saml:Audience>" + audience + "</saml:Audience></saml:AudienceRestrictionCondition></saml:Conditions>" +
                  "<saml:AttributeStatement><saml:Subject><saml:NameIdentifier>ana@corp.test</saml:NameIdentifier></saml:Subject>" +
                  "<saml:Attribute AttributeName=\"name\" AttributeNamespace=\"http://schemas.xmlsoap.org/ws/2005/05/identity/claims\"><saml:AttributeValue>" + name + "</saml:AttributeValue></saml:Attribute></saml:AttributeStatement>" +
                  "</saml:Assertion>";

            // Whitespace is preserved so the text digested here is the same text a later
            // canonicalization works on.
            var document = new XmlDocument { PreserveWhitespace = true };
            document.LoadXml(assertion);
            // IdSignedXml lets the reference below find the SAML 1.1 AssertionID attribute.
            var signedXml = new IdSignedXml(document) { SigningKey = (signer ?? Key).PrivateKey };
            signedXml.SignedInfo.CanonicalizationMethod = SignedXml.XmlDsigExcC14NTransformUrl;
            signedXml.SignedInfo.SignatureMethod = "http://www.w3.org/2001/04/xmldsig-more#rsa-sha256";
            // The enveloped transform leaves the signature out of the digest, so inserting the
            // signature into the assertion afterwards does not change what was signed.
            var reference = new Reference("#" + id) { DigestMethod = "http://www.w3.org/2001/04/xmlenc#sha256" };
            reference.AddTransform(new XmlDsigEnvelopedSignatureTransform());
            reference.AddTransform(new XmlDsigExcC14NTransform());
            signedXml.AddReference(reference);
            var keyInfo = new KeyInfo();
            // KeyInfo embeds the certificate of whichever key signed; that is the metadata's
            // certificate only when no signer is passed.
            keyInfo.AddClause(new KeyInfoX509Data((signer ?? Key).Certificate));
            signedXml.KeyInfo = keyInfo;
            signedXml.ComputeSignature();
            XmlElement root = document.DocumentElement;
            // GetXml builds the signature element in a separate document, so it is imported before
            // it can be inserted.
            XmlNode signature = document.ImportNode(signedXml.GetXml(), true);
            // SAML 2.0 requires the signature right after Issuer, which is the first child here
            // because the text has no whitespace nodes. SAML 1.1 places the signature last.
            if (saml2)
            {
                root.InsertAfter(signature, root.FirstChild);
            }
            else
            {
                root.AppendChild(signature);
            }

            // The audience goes into AppliesTo as well as into the assertion's audience
            // restriction.
            return "<t:RequestSecurityTokenResponse xmlns:t=\"http://schemas.xmlsoap.org/ws/2005/02/trust\">" +
                   "<wsp:AppliesTo xmlns:wsp=\"http://schemas.xmlsoap.org/ws/2004/09/policy\"><wsa:EndpointReference xmlns:wsa=\"http://www.w3.org/2005/08/addressing\"><wsa:Address>" + audience + "</wsa:Address></wsa:EndpointReference></wsp:AppliesTo>" +
                   "<t:RequestedSecurityToken>" + root.OuterXml + "</t:RequestedSecurityToken>" +
                   "</t:RequestSecurityTokenResponse>";
        }

        public void Dispose()
        {
            File.Delete(MetadataPath);
        }

        /// <summary>A self-signed RSA certificate and its private key, made in memory.</summary>
        internal sealed class SigningKey
        {
            /// <summary>
            /// The certificate is self-signed, with issuer equal to subject. It is valid from a day
            /// ago to a day ahead and has a random 64-bit prime serial.
            /// </summary>
            public SigningKey(string subject)
            {
                var random = new SecureRandom();
                var generator = new RsaKeyPairGenerator();
                generator.Init(new KeyGenerationParameters(random, 2048));
                AsymmetricCipherKeyPair pair = generator.GenerateKeyPair();
                var certificate = new X509V3CertificateGenerator();
                var name = new X509Name(subject);
                certificate.SetSerialNumber(BigInteger.ProbablePrime(64, random));
                certificate.SetIssuerDN(name);
                certificate.SetSubjectDN(name);
                certificate.SetNotBefore(DateTime.UtcNow.AddDays(-1));
                certificate.SetNotAfter(DateTime.UtcNow.AddDays(1));
                certificate.SetPublicKey(pair.Public);
                // The certificate holds only the public key; the private key is converted
                // separately to an RSA object that SignedXml can sign with.
                Certificate = new X509Certificate2(certificate.Generate(new Asn1SignatureFactory("SHA256WITHRSA", pair.Private, random)).GetEncoded());
                PrivateKey = DotNetUtilities.ToRSA((RsaPrivateCrtKeyParameters)pair.Private);
            }

            public X509Certificate2 Certificate { get; }

            public RSA PrivateKey { get; }
        }

        private sealed class IdSignedXml : SignedXml
        {
            public IdSignedXml(XmlDocument document) : base(document)
            {
            }

            /// <summary>
            /// The base lookup matches Id, ID or id attributes, which covers SAML 2.0. SAML 1.1
            /// names its id AssertionID, so that attribute is searched when the base finds nothing.
            /// </summary>
            public override XmlElement GetIdElement(XmlDocument document, string idValue)
            {
                return base.GetIdElement(document, idValue) ?? (XmlElement)document.SelectSingleNode("//*[@AssertionID='" + idValue + "']");
            }
        }
    }
}
