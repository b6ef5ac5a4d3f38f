/*
 * Exposes the loaded authentication options and the LDAP configuration. Option sets can be looked
 * up by generic type, by authentication type, or by type and subtype, and callers can ask which
 * authentication type and subtype are active.
 */
using Prirenor.MD.Services.Forms;
using Prirenor.Metadata.LDAP;
using PrireNor.Defs.Authentication;

namespace PrireNor.Authentication.Options {
    public interface IOptionsManager {
        AuthenticationOptions Options { get; }

        LdapEnvironment LdapConfiguration { get; }

        T GetOptions<T>() where T : class, IAuthenticationOptions;

        T GetOAuth2Options<T>()
             where T : class, IOAuth2Options;

        IAuthenticationOptions GetOptions(EAuthenticationType authenticationType);

        IAuthenticationOptions GetOptions(EAuthenticationType authenticationType, EAuthenticationSubType authenticationSubtype);

        IOAuth2Options GetOAuth2Options(EAuthenticationType authenticationType);

        EAuthenticationType GetActive();

        EAuthenticationSubType GetActiveSubType();
    }
}
