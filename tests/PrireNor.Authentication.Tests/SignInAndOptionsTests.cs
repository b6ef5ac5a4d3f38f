using System;
using System.Collections.Generic;
using System.Security.Principal;
using PrireNor.Authentication.Authenticator;
using PrireNor.Authentication.Authenticator.Multiple;
using PrireNor.Authentication.Options;
using PrireNor.Authentication.SessionValidationMethod;
using PrireNor.Cache;
using PrireNor.Commons;
using PrireNor.Defs;
using PrireNor.Defs.Authentication;
using PrireNor.Defs.Authentication.Multiple;
using Prirenor.MD.Services.Authentication;
using Prirenor.MD.Services.Forms;
using Prirenor.MD.Services.Metadata;
using Prirenor.Metadata.Security.Authentication.Multiple;
using Xunit;

namespace PrireNor.Authentication.Tests
{
    /// <summary>
    /// Sign-in, password change and the options lookups on plain input, through the
    /// authenticators and session methods the application resolves.
    /// </summary>
    public class SignInAndOptionsTests
    {
        private static PrirenorOptions Prirenor() => new PrirenorOptions(EAuthenticationType.PrireNor, EAuthenticationSubType.Unknown);

        // The password change without secret question and answer keeps the stored ones, so the
        // user can still recover the account with the old answer.
        [Fact]
        public void APasswordChangeKeepsTheSecretQuestionAndAnswer()
        {
            AuthenticationHost host = null;
            // The BAAUTHENTICATION row as the database keeps it: the update writes the secret columns too.
            IAuthenticationServices rows = Fake<IAuthenticationServices>.Create((name, a) =>
            {
                object result = typeof(AuthenticationHost.AuthenticationRows).GetMethod(name).Invoke(host.Rows, a);
                if (name == "UpdateAuthenticationInfo")
                {
                    host.Rows.GetAuthenticationInfo((int)a[0])["secretQuestion"] = a[2];
                    host.Rows.GetAuthenticationInfo((int)a[0])["secretAnswer"] = a[3];
                }
                return result;
            }, out _);
            using (host = new AuthenticationHost(Prirenor(), injector =>
                injector.RegisterInstance<IMetadataRelationalFacade>(new Fake<IMetadataRelationalFacade>().On("get_AuthenticationServices", a => rows).Object)))
            {
                host.AddUser(7, "corp", "ana", "Secret#2024");
                host.Rows.GetAuthenticationInfo(7)["secretQuestion"] = Encryption.EncryptString("Favourite colour?", ECryptType.CRYPT_4_PRIRENOR);
                host.Rows.GetAuthenticationInfo(7)["secretAnswer"] = Encryption.EncryptString("blue", ECryptType.CRYPT_2_PRIRENOR);
                var authenticator = (PrireNorAuthenticator)host.Authenticator(EAuthenticationType.PrireNor);
                string error = null;

                Assert.True(authenticator.changePassword("corp", "ana", "127.0.0.1", "Secret#2024", "Harbour#2025", ref error));

                Assert.Equal("Favourite colour?", authenticator.LoadAuthenticationInfo(7).SecretQuestion);
                Assert.True(authenticator.VerifySecretAnswer("corp", "ana", "127.0.0.1", "blue"));
            }
        }

        // A principal that integrated Windows authentication put on the request signs in only an
        // enabled account, with multi-factor authentication off as with it on.
        [Fact]
        public void TheWindowsLoginRefusesADisabledAccount()
        {
            using (var host = new AuthenticationHost(Prirenor()))
            {
                host.AddMethod(EAuthenticationType.Windows, new WindowsOptions(EAuthenticationType.Windows, EAuthenticationSubType.Unknown) { SessionTimeoutInMinutes = 20 });
                host.AddUser(8, "corp", "old", "Secret#2024", enabled: false);
                var context = AuthenticationHost.Request();
                context.User = new GenericPrincipal(new GenericIdentity(@"corp\old", "Negotiate"), new string[0]);
                string error = null;

                Assert.Throws<UserNotEnabledException>(() => host.Authenticator(EAuthenticationType.Windows).authenticate(new CredentialsFromUser { HostIp = "127.0.0.1" }, context, ref error));
            }
        }

        // A request without an Authorization header has no Basic user and no XSRF token.
        [Fact]
        public void ARequestWithoutBasicCredentialsHasNoUser()
        {
            using (var host = new AuthenticationHost(Prirenor()))
            {
                var basic = host.Injector.Resolve<IAuthenticatorSessionValidationMethodResolver>().GetInstance(EAuthenticationType.HttpBasic);

                Assert.Equal(string.Empty, basic.CurrentDomainAndUsername(AuthenticationHost.Request(), null));
                Assert.Null(basic.GetXSRFToken(AuthenticationHost.Request(), null));
            }
        }

        // A configured method whose builder gave no options is passed over when the options of a
        // type and subtype are looked up.
        [Fact]
        public void AMethodWithoutOptionsIsSkippedInTheSubtypeLookup()
        {
            using (var host = new AuthenticationHost(Prirenor()))
            {
                var wsFederation = new WSFederateOptions(EAuthenticationType.FederateAuthentication, EAuthenticationSubType.WSFederation);
                host.AddMethod(EAuthenticationType.FederateAuthentication, null);
                host.AddMethod(EAuthenticationType.FederateAuthentication, wsFederation);

                Assert.Same(wsFederation, host.Injector.Resolve<IOptionsManager>().GetOptions(EAuthenticationType.FederateAuthentication, EAuthenticationSubType.WSFederation));
            }
        }

        // The domain authenticators are built once and shared through the global cache; an
        // authenticator that finds them there (built on another request) still finds the options
        // of each domain.
        [Fact]
        public void TheOptionsOfADomainAreFoundWhenTheAuthenticatorsComeFromTheCache()
        {
            using (var host = new AuthenticationHost(Prirenor()))
            {
                var acme = Prirenor();
                var multiple = new MultipleOptions(EAuthenticationType.Multiple, EAuthenticationSubType.Unknown);
                multiple.Authenticators.Add(new AuthenticatorImported { Type = EAuthenticationType.PrireNor, Enabled = true, Domains = new List<Domain> { new Domain { Name = "Acme" } }, Options = acme });
                CCacheManager.GlobalCache.Add("AUTHOPT", "MULTOPT", multiple);
                CCacheManager.GlobalCache.Add("AUTHOPT", "MULTAUTH", new Dictionary<string, IAuthenticator> { { "acme", host.Authenticator(EAuthenticationType.PrireNor) } });

                var authenticator = (MultipleAuthenticator)host.Authenticator(EAuthenticationType.Multiple);
                Assert.True(authenticator.Authenticators.ContainsKey("acme"));

                Assert.True(authenticator.TryGetAuthenticationOptionsByDomain("acme", out IAuthenticationOptions options));
                Assert.Same(acme, options);
            }
        }
    }
}
