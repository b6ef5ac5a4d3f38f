using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using PrireNor.Defs.Authentication;
using PrireNor.Saml2.Schema.Metadata;
using PrireNor.Saml2.Schema.Protocol;
using PrireNor.Saml2.Util;

namespace PrireNor.Saml2.Bindings
{
    /// <summary>
    /// Reads a message of the HTTP-Redirect binding from the request URL: SAMLRequest or
    /// SAMLResponse (inflated), RelayState, SigAlg and Signature.
    /// </summary>
    public class HttpRedirectBindingParser
    {
        /// <summary>
        /// The parameters as they came, still URL-encoded: the signature is over these.
        /// </summary>
        private readonly Dictionary<string, string> _rawParameters = new Dictionary<string, string>();

        private LogoutRequest _logoutRequest;

        public HttpRedirectBindingParser(Uri uri)
        {
            foreach (string pair in uri.Query.TrimStart('?').Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int separator = pair.IndexOf('=');
                string name = separator < 0 ? pair : pair.Substring(0, separator);
                _rawParameters[name] = separator < 0 ? string.Empty : pair.Substring(separator + 1);
            }

            string message = Raw("SAMLRequest") ?? Raw("SAMLResponse");
            if (message != null)
            {
                Message = Inflate(HttpUtility.UrlDecode(message));
            }
        }

        /// <summary>
        /// The message XML; null when the URL carries none.
        /// </summary>
        public string Message { get; private set; }

        public string RelayState
        {
            get { return Decoded("RelayState"); }
        }

        public string SignatureAlgorithm
        {
            get { return Decoded("SigAlg"); }
        }

        public bool IsSigned
        {
            get { return Raw("Signature") != null; }
        }

        /// <summary>
        /// The message as a LogoutRequest (a SAMLRequest from the IdP).
        /// </summary>
        public LogoutRequest LogoutRequest
        {
            get
            {
                if (_logoutRequest == null && Raw("SAMLRequest") != null)
                {
                    _logoutRequest = Serialization.DeserializeFromXmlString<LogoutRequest>(Message);
                }
                return _logoutRequest;
            }
        }

        /// <summary>
        /// True when the Signature verifies, with the hash of signatureAlgorithm, against one of
        /// the keys. The signed octets are "SAMLRequest=..&amp;RelayState=..&amp;SigAlg=.." (or
        /// SAMLResponse) as they came in the URL.
        /// </summary>
        public bool VerifySignature(List<KeyDescriptor> keys, FederateSignaturegAlgorithm signatureAlgorithm)
        {
            if (!IsSigned)
            {
                return false;
            }

            string messageParameter = Raw("SAMLRequest") != null ? "SAMLRequest" : "SAMLResponse";
            StringBuilder signed = new StringBuilder(messageParameter + "=" + Raw(messageParameter));
            if (Raw("RelayState") != null)
            {
                signed.Append("&RelayState=").Append(Raw("RelayState"));
            }
            signed.Append("&SigAlg=").Append(Raw("SigAlg"));

            byte[] data = Encoding.UTF8.GetBytes(signed.ToString());
            byte[] signature = Convert.FromBase64String(HttpUtility.UrlDecode(Raw("Signature")));
            HashAlgorithmName hash = signatureAlgorithm == FederateSignaturegAlgorithm.SHA256 ? HashAlgorithmName.SHA256 : HashAlgorithmName.SHA1;

            return keys.Where(k => k.Certificate != null)
                .Any(k => ((RSA)k.Certificate.PublicKey.Key).VerifyData(data, signature, hash, RSASignaturePadding.Pkcs1));
        }

        private string Raw(string name)
        {
            string value;
            return _rawParameters.TryGetValue(name, out value) ? value : null;
        }

        private string Decoded(string name)
        {
            string value = Raw(name);
            return value != null ? HttpUtility.UrlDecode(value) : null;
        }

        private static string Inflate(string base64)
        {
            using (DeflateStream inflate = new DeflateStream(new MemoryStream(Convert.FromBase64String(base64)), CompressionMode.Decompress))
            using (StreamReader reader = new StreamReader(inflate, Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
