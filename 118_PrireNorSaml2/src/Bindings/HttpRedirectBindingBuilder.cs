using System;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using PrireNor.Defs.Authentication;
using PrireNor.Saml2.Constants;

namespace PrireNor.Saml2.Bindings
{
    /// <summary>
    /// Builds the query string of the HTTP-Redirect binding (SAML bindings 3.4): the message
    /// DEFLATE-compressed, base64- and URL-encoded, the RelayState, and with a signing key the
    /// SigAlg and the Signature over those parameters.
    /// </summary>
    public class HttpRedirectBindingBuilder
    {
        private readonly SamlFederateOptions _options;

        public HttpRedirectBindingBuilder(SamlFederateOptions options)
        {
            _options = options;
        }

        /// <summary>
        /// The request to send (SAMLRequest); when null, Response is sent (SAMLResponse).
        /// </summary>
        public XmlDocument Request { get; set; }

        public string Response { get; set; }

        public string RelayState { get; set; }

        /// <summary>
        /// Signs the query when set. SHA1 signs with rsa-sha1; SHA256 and an unset algorithm
        /// with rsa-sha256.
        /// </summary>
        public AsymmetricAlgorithm signingKey { get; set; }

        /// <summary>
        /// The IdP's encryption key; the redirect binding carries no encrypted part of the
        /// request, so it is not used to build the query.
        /// </summary>
        public AsymmetricAlgorithm encryptionKey { get; set; }

        public string ToQuery()
        {
            StringBuilder query = new StringBuilder();
            if (Request != null)
            {
                query.Append("SAMLRequest=").Append(Uri.EscapeDataString(DeflateEncode(Request.OuterXml)));
            }
            else
            {
                query.Append("SAMLResponse=").Append(Uri.EscapeDataString(DeflateEncode(Response)));
            }

            if (!string.IsNullOrEmpty(RelayState))
            {
                query.Append("&RelayState=").Append(Uri.EscapeDataString(RelayState));
            }

            if (signingKey != null)
            {
                bool sha1 = _options.SelectedSigningAlgorithm == FederateSignaturegAlgorithm.SHA1;
                query.Append("&SigAlg=").Append(Uri.EscapeDataString(sha1 ? Saml2Constants.RsaSha1 : Saml2Constants.RsaSha256));

                byte[] signature = ((RSA)signingKey).SignData(Encoding.UTF8.GetBytes(query.ToString()), sha1 ? HashAlgorithmName.SHA1 : HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
                query.Append("&Signature=").Append(Uri.EscapeDataString(Convert.ToBase64String(signature)));
            }

            return query.ToString();
        }

        private static string DeflateEncode(string message)
        {
            using (MemoryStream compressed = new MemoryStream())
            {
                using (DeflateStream deflate = new DeflateStream(compressed, CompressionMode.Compress, true))
                {
                    byte[] bytes = Encoding.UTF8.GetBytes(message);
                    deflate.Write(bytes, 0, bytes.Length);
                }
                return Convert.ToBase64String(compressed.ToArray());
            }
        }
    }
}
