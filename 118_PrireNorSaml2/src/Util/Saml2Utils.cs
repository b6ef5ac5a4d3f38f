using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using PrireNor.Defs.Authentication;
using PrireNor.Saml2.Configuration;
using PrireNor.Saml2.Schema.Metadata;

namespace PrireNor.Saml2.Util
{
    public static class Saml2Utils
    {
        /// <summary>
        /// The public key of the IdP's first encryption certificate in its metadata (a key
        /// published without a use counts), or null when it has none.
        /// </summary>
        public static AsymmetricAlgorithm GetEncryptionKeyFromIdpEndpoint(IdPEndPoint idpEndpoint, SamlFederateOptions options, string activeDomain)
        {
            if (idpEndpoint == null || idpEndpoint.metadata == null)
            {
                return null;
            }

            KeyDescriptor key = idpEndpoint.metadata.GetKeys(KeyTypes.Encryption).FirstOrDefault(k => k.Certificate != null);
            return key != null ? key.Certificate.PublicKey.Key : null;
        }

        /// <summary>
        /// The public keys an assertion of this IdP may be signed with: those of its metadata
        /// certificates. The metadata is the trust anchor; the certificates' chains are not
        /// checked.
        /// </summary>
        public static IEnumerable<AsymmetricAlgorithm> GetTrustedSigners(List<KeyDescriptor> keys, IdPEndPoint idpEndpoint, SamlFederateOptions options, string activeDomain)
        {
            return keys.Where(k => k.Certificate != null).Select(k => k.Certificate.PublicKey.Key).ToList();
        }
    }
}
