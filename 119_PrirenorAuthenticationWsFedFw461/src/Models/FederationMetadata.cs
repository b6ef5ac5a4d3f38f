using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;

namespace Prirenor.Authentication.WsFed.Fw461.Models
{
    /// <summary>
    /// What the client uses of the identity provider's federation metadata: its entity id (the
    /// token issuer), the passive requestor endpoint and the token signing certificates.
    /// </summary>
    public class FederationMetadata
    {
        public FederationMetadata()
        {
            SigningCertificates = new List<X509Certificate2>();
        }

        public string Issuer { get; set; }

        public string PassiveRequestorEndpoint { get; set; }

        public IList<X509Certificate2> SigningCertificates { get; private set; }
    }
}
