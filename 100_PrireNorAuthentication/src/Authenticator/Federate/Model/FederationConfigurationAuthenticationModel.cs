/*
 * Plain holder for federated sign-in settings: where the identity provider and its metadata are,
 * which issuer certificate to trust and how to validate it, the HTTPS and cookie SSL requirements,
 * and which claims to request. It has no logic, and ClaimsList stays null until something assigns
 * it.
 */
using System.Collections.Generic;
using System.ServiceModel.Security;

namespace PrireNor.Authentication.Authenticator.Federate.Model
{
    public class FederationConfigurationAuthenticationModel
    {
        public string LorbeRiaAppURL { get; set; }

        public bool PassiveRedirectEnabled { get; set; }

        public string Issuer { get; set; }

        public string Realm { get; set; }

        public bool WSFederationrequireHttps { get; set; }

        public bool CookieHandlerrequireSsl { get; set; }

        public List<ClaimModel> ClaimsList { get; set; }

        public string TrustedIssuersThumbprint { get; set; }

        public string TrustedIssuersName { get; set; }

        public string FederationMetadataLocation { get; set; }

        public X509CertificateValidationMode CertificateValidationMode { get; set; }
    }
}
