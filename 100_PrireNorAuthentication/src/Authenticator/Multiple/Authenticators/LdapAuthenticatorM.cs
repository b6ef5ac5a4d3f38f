/*
 * Runs the LDAP authenticator for one domain in a multi-domain setup. The constructor stores that
 * domain's LdapOptions and the active domain name, and LdapSettings is overridden to return the
 * stored options, so every base-class read of LdapSettings sees this domain's server values.
 */
using PrireNor.Authentication.Options;
using PrireNor.Authentication.SessionValidationMethod;
using PrireNor.Authentication.Util;
using PrireNor.Defs.Authentication;
using Prirenor.Metadata.Cache;
using Prirenor.Metadata.Interfaces;

namespace PrireNor.Authentication.Authenticator.Multiple.Authenticators
{
    internal class LdapAuthenticatorM : LdapAuthenticator
    {
        public override PrireNor.Defs.Authentication.LdapOptions LdapSettings => BaseSettingsForMultiple;

        internal LdapAuthenticatorM(IOptionsManager optionsManager, IMetadataManager metadataManager, ICacheManager cacheManager, IAuthenticatorSessionValidationMethodResolver sessionValidationMethodFactory, IAuthenticationUtilities util, PrireNor.Defs.Authentication.LdapOptions ldapSettings, string activeDomain)
            : base(optionsManager, metadataManager, cacheManager, sessionValidationMethodFactory, util)
        {
            // Assigned only after the base constructor returns.
            BaseSettingsForMultiple = ldapSettings;
            _activeDomain = activeDomain;
        }
    }
}
