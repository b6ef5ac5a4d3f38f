/*
 * Loads identity provider metadata from a web address or a file and parses it into a
 * FederationMetadata. LoadAsync only fetches the text and hands it to Parse. Parse walks the
 * EntityDescriptor's security token service roles, collecting every signing certificate and the
 * first usable passive requestor address. Parse throws InvalidDataException when the root, the
 * endpoint or the certificates are missing. A returned object therefore always has an endpoint and
 * at least one certificate, while its Issuer is the entityID attribute, or empty when that
 * attribute is absent.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using System.Xml;
using Prirenor.Authentication.WsFed.Fw461.Models;

namespace Prirenor.Authentication.WsFed.Fw461.Utilities
{
    /// <summary>
    /// Reads the identity provider's WS-Federation metadata (FederationMetadata.xml): the entity id,
    /// the passive requestor endpoint and the signing certificates of its security token service role.
    /// </summary>
    public static class FederationMetadataReader
    {
        /// <summary>
        /// Elements are matched by local name and these namespace URIs, so whatever prefixes the
        /// document uses still match.
        /// </summary>
        public const string MetadataNamespace = "urn:oasis:names:tc:SAML:2.0:metadata";
        public const string FederationNamespace = "http://docs.oasis-open.org/wsfed/federation/200706";
        public const string XmlDsigNamespace = "http://www.w3.org/2000/09/xmldsig#";
        public const string AddressingNamespace = "http://www.w3.org/2005/08/addressing";
        private const string XsiNamespace = "http://www.w3.org/2001/XMLSchema-instance";

        /// <summary>
        /// Reads the metadata from an http(s) address or a file path.
        /// </summary>
        public static async Task<FederationMetadata> LoadAsync(string location)
        {
            if (string.IsNullOrWhiteSpace(location))
            {
                throw new ArgumentException("The federation metadata location is not configured.", nameof(location));
            }
            string xml;
            Uri uri;
            // Only absolute http and https addresses are downloaded; anything else, relative paths
            // included, is read from disk.
            if (Uri.TryCreate(location, UriKind.Absolute, out uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
            {
                using (var client = new HttpClient())
                {
                    // GetStringAsync throws when the server answers with a non-success status, and
                    // ConfigureAwait(false) resumes without the caller's synchronization context.
                    xml = await client.GetStringAsync(uri).ConfigureAwait(false);
                }
            }
            else
            {
                xml = File.ReadAllText(uri != null && uri.IsFile ? uri.LocalPath : location);
            }
            return Parse(xml);
        }

        public static FederationMetadata Parse(string xml)
        {
            XmlElement entity = XmlUtils.Load(xml).DocumentElement;
            if (entity == null || entity.LocalName != "EntityDescriptor" || entity.NamespaceURI != MetadataNamespace)
            {
                throw new InvalidDataException("The federation metadata has no EntityDescriptor.");
            }
            var metadata = new FederationMetadata { Issuer = entity.GetAttribute("entityID") };
            foreach (XmlNode node in entity.ChildNodes)
            {
                var role = node as XmlElement;
                // Only RoleDescriptor elements whose xsi:type ends with SecurityTokenServiceType
                // are read. The suffix test accepts any prefix, such as
                // fed:SecurityTokenServiceType, and certificates from several such roles are all
                // gathered.
                if (role == null || role.LocalName != "RoleDescriptor" || role.NamespaceURI != MetadataNamespace ||
                    !role.GetAttribute("type", XsiNamespace).EndsWith("SecurityTokenServiceType", StringComparison.Ordinal))
                {
                    continue;
                }
                foreach (XmlNode child in role.ChildNodes)
                {
                    var element = child as XmlElement;
                    if (element == null)
                    {
                        continue;
                    }
                    // A key with no use attribute or with use="signing" counts as a signing key;
                    // encryption keys are skipped.
                    if (element.LocalName == "KeyDescriptor" && element.NamespaceURI == MetadataNamespace &&
                        (element.GetAttribute("use") == string.Empty || element.GetAttribute("use") == "signing"))
                    {
                        XmlElement x509Data = XmlUtils.Child(XmlUtils.Child(element, "KeyInfo", XmlDsigNamespace), "X509Data", XmlDsigNamespace);
                        if (x509Data == null)
                        {
                            continue;
                        }
                        // GetElementsByTagName searches all descendants, so every X509Certificate
                        // under X509Data is added, duplicates included. Text that is not Base64
                        // throws FormatException.
                        foreach (XmlNode certificate in x509Data.GetElementsByTagName("X509Certificate", XmlDsigNamespace))
                        {
                            metadata.SigningCertificates.Add(new X509Certificate2(Convert.FromBase64String(certificate.InnerText.Trim())));
                        }
                    }
                    else if (element.LocalName == "PassiveRequestorEndpoint" && element.NamespaceURI == FederationNamespace && metadata.PassiveRequestorEndpoint == null)
                    {
                        // Only the first endpoint that yields an address is kept. If this one
                        // lacks EndpointReference/Address, the property stays null and a later
                        // endpoint can still fill it.
                        XmlElement address = XmlUtils.Child(XmlUtils.Child(element, "EndpointReference", AddressingNamespace), "Address", AddressingNamespace);
                        metadata.PassiveRequestorEndpoint = address?.InnerText.Trim();
                    }
                }
            }
            // An endpoint whose address text is empty ends here just like a missing one.
            if (string.IsNullOrEmpty(metadata.PassiveRequestorEndpoint))
            {
                throw new InvalidDataException("The federation metadata has no passive requestor endpoint.");
            }
            if (metadata.SigningCertificates.Count == 0)
            {
                throw new InvalidDataException("The federation metadata has no token signing certificate.");
            }
            return metadata;
        }
    }
}
