using System;
using System.Collections.Concurrent;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Xml;
using PrireNor.Defs.Authentication;
using PrireNor.Saml2.Schema.Metadata;

namespace PrireNor.Saml2.Configuration
{
    /// <summary>
    /// The SAML2 configuration of one authentication domain, built from its catalog options
    /// (SamlFederateOptions): this service provider, the identity provider read from the
    /// metadata file the options name, and the two certificates of the service provider.
    /// </summary>
    public class Saml2Config
    {
        /// <summary>
        /// Parsed metadata files, by full path; an entry is read again when its file changes.
        /// </summary>
        private static readonly ConcurrentDictionary<string, Tuple<DateTime, Saml2MetadataDocument>> _metadataByPath = new ConcurrentDictionary<string, Tuple<DateTime, Saml2MetadataDocument>>();

        public ServiceProviderElement ServiceProvider { get; private set; }

        /// <summary>
        /// Null when the options name no metadata file.
        /// </summary>
        public IdPEndPoint IdPEndpoint { get; private set; }

        /// <summary>
        /// Signs the AuthnRequest, LogoutRequest and LogoutResponse (its private key).
        /// </summary>
        public X509Certificate2 SigningCertificate { get; private set; }

        /// <summary>
        /// Decrypts encrypted assertions (its private key).
        /// </summary>
        public X509Certificate2 EncryptionCertificate { get; private set; }

        /// <summary>
        /// The options are those of the active domain already (one SamlFederateOptions per
        /// domain under multiple authentication); activeDomain only names it in the trace.
        /// A relative metadata path is taken from the application's folder.
        /// </summary>
        public static Saml2Config GetConfig(SamlFederateOptions options, string activeDomain)
        {
            Saml2Config config = new Saml2Config
            {
                ServiceProvider = new ServiceProviderElement { ID = options.ServiceProviderURL },
                SigningCertificate = options.SignatureCertificate,
                EncryptionCertificate = options.EncryptionCertificate
            };

            if (!string.IsNullOrEmpty(options.IdentityProviderMetadataFilePath))
            {
                string path = Path.IsPathRooted(options.IdentityProviderMetadataFilePath)
                    ? options.IdentityProviderMetadataFilePath
                    : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, options.IdentityProviderMetadataFilePath);

                Saml2MetadataDocument metadata = GetMetadata(path);
                if (metadata == null)
                {
                    Saml2Logger.TraceError("Saml2Config->GetConfig: the IdP metadata file " + path + " of domain " + activeDomain + " was not found.");
                }

                config.IdPEndpoint = new IdPEndPoint
                {
                    Id = metadata != null ? metadata.EntityId : null,
                    metadata = metadata
                };
            }

            return config;
        }

        private static Saml2MetadataDocument GetMetadata(string path)
        {
            if (!File.Exists(path))
            {
                return null;
            }

            DateTime lastWrite = File.GetLastWriteTimeUtc(path);
            Tuple<DateTime, Saml2MetadataDocument> cached;
            if (_metadataByPath.TryGetValue(path, out cached) && cached.Item1 == lastWrite)
            {
                return cached.Item2;
            }

            XmlDocument document = new XmlDocument { XmlResolver = null, PreserveWhitespace = true };
            using (XmlReader reader = XmlReader.Create(path, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
            {
                document.Load(reader);
            }

            Saml2MetadataDocument metadata = new Saml2MetadataDocument(document);
            _metadataByPath[path] = Tuple.Create(lastWrite, metadata);
            return metadata;
        }
    }
}
