using System;
using System.Web;
using PrireNor.Authentication.Authenticator;
using PrireNor.Authentication.Authenticator.Federate.WsFedExceptions;
using PrireNor.Defs.Authentication;
using Prirenor.MD.Services.Forms;
using Xunit;

namespace PrireNor.Authentication.Tests
{
    /// <summary>
    /// Federated sign-in by WS-Federation, through the provider the federate factory gives for
    /// the WSFederation subtype (WSFederateAuthenticatorProvider over
    /// Prirenor.Authentication.WsFed.Fw461): the sign-in address and the identity provider's
    /// posted sign-in response.
    /// </summary>
    public class WsFederationTests : IDisposable
    {
        private const string Realm = "https://portal.test/app";

        private static readonly Lazy<IdentityProvider.SigningKey> Intruder = new Lazy<IdentityProvider.SigningKey>(() => new IdentityProvider.SigningKey("CN=intruder"));

        private readonly IdentityProvider _idp = new IdentityProvider();
        private readonly AuthenticationHost _host;
        private readonly WSFederateAuthenticatorProvider _provider;

        public WsFederationTests()
        {
            _host = new AuthenticationHost(new PrirenorOptions(EAuthenticationType.PrireNor, EAuthenticationSubType.Unknown));
            _host.AddMethod(EAuthenticationType.FederateAuthentication, new WSFederateOptions(EAuthenticationType.FederateAuthentication, EAuthenticationSubType.WSFederation)
            {
                Realm = Realm,
                FederationMetadataLocation = _idp.MetadataPath,
                SessionTimeoutInMinutes = 20
            });
            _host.AddUser(7, "corp", "ana", "Secret#2024");
            _provider = (WSFederateAuthenticatorProvider)_host.Injector.Resolve<IFederateAuthenticatorFactory>().GetInstance(EAuthenticationSubType.WSFederation);
        }

        public void Dispose()
        {
            HttpContext.Current = null;
            _host.Dispose();
            _idp.Dispose();
        }

        /// <summary>The identity provider's form post to the assertion consumer.</summary>
        private AuthenticatorResponse PostBack(string wresult, string wa = "wsignin1.0")
        {
            string error = null;
            var context = AuthenticationHost.Post("api/wsfed/assertionConsumer", "wa=" + wa + "&wresult=" + HttpUtility.UrlEncode(wresult) + "&wctx=param1%3Dvalue1");
            HttpContext.Current = context;
            return _provider.authenticate(new CredentialsFromUser { HostIp = "127.0.0.1" }, context, ref error);
        }

        // The sign-in address is the metadata's passive endpoint with the wsignin1.0 parameters;
        // the reply goes to the realm's assertion consumer.
        [Fact]
        public void TheSignInUrlAsksTheIdentityProviderForThisRealm()
        {
            var url = new Uri(_provider.GetLogInUrl("corp", null, AuthenticationHost.Request()));

            Assert.Equal(IdentityProvider.PassiveEndpoint, url.GetLeftPart(UriPartial.Path));
            var query = HttpUtility.ParseQueryString(url.Query);
            Assert.Equal("wsignin1.0", query["wa"]);
            Assert.Equal(Realm, query["wtrealm"]);
            Assert.Equal(Realm + "/api/wsfed/assertionConsumer", query["wreply"]);
            Assert.Equal("param1=value1", query["wctx"]);
            Assert.InRange(DateTime.Parse(query["wct"]).ToUniversalTime(), DateTime.UtcNow.AddMinutes(-1), DateTime.UtcNow.AddMinutes(1));

            var signOut = new Uri(_provider.GetLogOffURL("corp", null, null, null, AuthenticationHost.Request()));
            Assert.Equal("wsignout1.0", HttpUtility.ParseQueryString(signOut.Query)["wa"]);
        }

        // A response signed by the identity provider signs in the user it names (SAML 2.0 NameID,
        // or the SAML 1.1 name claim ADFS issues).
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void ASignedResponseSignsTheUserIn(bool saml2)
        {
            var response = PostBack(_idp.SignInResponse(Realm, @"corp\ana", saml2));

            Assert.True(response.Authenticate);
            Assert.Equal("corp", response.Domain);
            Assert.Equal("ana", response.UserName);
        }

        // A token altered after signing, signed by another key, for another realm or expired is
        // refused, and so is a valid token for a user PrireNor does not know.
        [Theory]
        [InlineData("tampered", typeof(WsFedGenericException))]
        [InlineData("other signer", typeof(WsFedGenericException))]
        [InlineData("other audience", typeof(WsFedGenericException))]
        [InlineData("expired", typeof(WsFedGenericException))]
        [InlineData("unknown user", typeof(WsFedUserNotFoundException))]
        public void AnUntrustedTokenIsRefused(string fault, Type refusal)
        {
            string wresult = _idp.SignInResponse(fault == "other audience" ? "https://elsewhere.test/" : Realm, fault == "unknown user" ? @"corp\bob" : @"corp\ana",
                signer: fault == "other signer" ? Intruder.Value : null,
                notOnOrAfter: fault == "expired" ? DateTime.UtcNow.AddMinutes(-10) : (DateTime?)null);
            if (fault == "tampered")
            {
                wresult = wresult.Replace(@"corp\ana", @"corp\admon");
            }

            Assert.IsType(refusal, Record.Exception(() => PostBack(wresult)));
        }

        // The library's faults reach the provider as its own exceptions.
        [Fact]
        public void MissingPartsOfTheResponseHaveTheirExceptions()
        {
            Assert.Throws<WsFedWResultNullException>(() => PostBack(""));
            Assert.Throws<WsFedTokenNullException>(() => PostBack("<t:RequestSecurityTokenResponse xmlns:t=\"http://schemas.xmlsoap.org/ws/2005/02/trust\"><t:RequestedSecurityToken/></t:RequestSecurityTokenResponse>"));
            Assert.Throws<WsFedMessageNotFoundException>(() => PostBack(_idp.SignInResponse(Realm, @"corp\ana"), wa: "wsignout1.0"));

            System.IO.File.Delete(_idp.MetadataPath);
            Assert.Throws<WsFedErrorObtainMetadataConfigurationException>(() => _provider.GetLogInUrl("corp", null, AuthenticationHost.Request()));
        }
    }
}
