/*
 * Drives the OAuth2 token endpoint end to end. An authorization server is built over in-memory app
 * and token stores, and each test sends token parameters through GetAccessToken, then checks both
 * the response and the rows the token store ends up holding. The same store and helper instances
 * are registered in the injector and also handed to the server directly. That way the grant
 * handlers that AuthorizationGrantFactory resolves read and write the very data the assertions
 * inspect. xUnit builds a fresh instance, and so fresh stores, for every test, and Dispose
 * releases the injector.
 */
using System;
using System.Collections.Generic;
using PrireNor.OAuth2.Errors;
using PrireNor.OAuth2.Model;
using PrireNor.OAuth2.OpenId;
using PrireNor.OAuth2.Responses;
using Prirenor.DependencyInjector;
using Xunit;

namespace PrireNor.OAuth2.Tests
{
    public class OAuth2ServerTests : IDisposable
    {
        private const string ClientId = "reporting-client";
        private const string Secret = "s3cret";

        private readonly InMemoryApps _apps = new InMemoryApps();
        private readonly InMemoryTokens _tokens = new InMemoryTokens();
        private readonly SimpleInjectorImplementation _injector = new SimpleInjectorImplementation();
        private readonly OAuth2AuthorizationServer _server;

        public OAuth2ServerTests()
        {
            var errors = new OAuth2ErrorResponse();
            // Only the error response and the JWT tool are supplied; the other OAuth2Tools
            // dependencies are null, and none of the grant paths taken here use them.
            var tools = new OAuth2Tools(errors, null, new JWTTool(), null);
            _injector.RegisterInstance<PrireNor.OAuth2.DA.IOAuth2ServerAppDataAccess>(_apps);
            _injector.RegisterInstance<PrireNor.OAuth2.DA.IOAuth2ServerTokenDataAccess>(_tokens);
            _injector.RegisterInstance<IOAuth2ErrorResponse>(errors);
            _injector.RegisterInstance<IOAuth2Tools>(tools);
            // The grant handlers come out of the server's own factory, resolved by the injector.
            _server = new OAuth2AuthorizationServer(new AuthorizationGrantFactory(_injector), errors, _apps, _tokens, tools, null, null, null, errors);
            // Registers the default client, which is allowed only the client_credentials grant and
            // the api scope; most tests ask for a token as this client.
            _apps.Create(App(ClientId, AuthorizationGrantType.CLIENT_CREDENTIALS_GRANT, "api"));
        }

        public void Dispose() => _injector.Dispose();

        /// <summary>
        /// Every app shares Secret, so a test varies only the client id, grant type and scope. The
        /// default user name is the name a client credentials token is recorded under, since no
        /// user signs in.
        /// </summary>
        private static OAuth2ServerApp App(string clientId, string grantType, params string[] scopes) => new OAuth2ServerApp
        {
            Id = Guid.NewGuid(),
            Name = clientId,
            ClientId = clientId,
            ClientSecret = Secret,
            AuthorizationGrantType = grantType,
            AllowedScope = new List<string>(scopes),
            AccessTokenLifetimeInMinutes = 60,
            DefaultUserDomain = "domain",
            DefaultUserName = "robot",
        };

        private AccessTokenResponse Token(string grantType, string clientId, string secret, string refreshToken = null) =>
            _server.GetAccessToken(new AccessTokenParameters { Grant_Type = grantType, Client_Id = clientId, Client_Secret = secret, Refresh_Token = refreshToken });

        // The token endpoint issues a bearer token to a registered client (client credentials)
        // and records it for the client's default user.
        [Fact]
        public void ClientCredentialsIssueABearerTokenToARegisteredClient()
        {
            var response = Token("client_credentials", ClientId, Secret);

            Assert.False(response.HasError);
            Assert.Equal(200, response.HttpStatusCode);
            Assert.Equal("bearer", response.TokenType);
            Assert.Equal("api", response.Scope);
            // A 60-minute lifetime is 3600 seconds; the lower bound leaves room for time passing
            // between issuing the token and checking it.
            Assert.InRange(response.ExpiresIn.Value, 3500, 3600);
            var row = Assert.Single(_tokens.Rows);
            Assert.Equal(response.AccessToken, row.AccessToken);
            // The stored row holds the same string the client received, and that string is 64
            // characters long.
            Assert.Equal(64, row.AccessToken.Length);
            Assert.Equal(_apps.FindByClientId(ClientId).Id.Value, row.IdApplication);
            Assert.Equal("robot", row.UserName);
            Assert.Null(response.RefreshToken);
        }

        // A wrong secret is refused with invalid_client and no token is recorded.
        [Fact]
        public void AWrongSecretIsRefused()
        {
            var response = Token("client_credentials", ClientId, "guess");

            Assert.True(response.HasError);
            // A known client with a wrong secret gets invalid_client and HTTP 401. An unknown
            // client or an empty secret is instead expected as invalid_request further down.
            Assert.Equal("invalid_client", response.Error.Name);
            Assert.Equal(401, response.HttpStatusCode);
            Assert.Empty(_tokens.Rows);
        }

        // The rules a client credentials request passes before the secret is checked.
        [Theory]
        [InlineData("code-client", "authorization_code", "api", "unauthorized_client")]
        [InlineData("openid-client", "client_credentials", "openid", "invalid_scope")]
        [InlineData("any-client", "any", "login", null)]
        [InlineData("errorlogs-client", "client_credentials", "errorlogs", null)]
        public void TheClientsGrantTypeAndScopeDecide(string clientId, string grantType, string scope, string error)
        {
            // An app registered only for authorization_code is refused with unauthorized_client,
            // and a client credentials app asking for openid is refused with invalid_scope. An app
            // whose grant type is "any" is served, and so is the errorlogs scope.
            _apps.Create(App(clientId, grantType, scope));

            var response = Token("client_credentials", clientId, Secret);

            Assert.Equal(error, response.Error?.Name);
            // On success exactly one token row is stored; on any refusal none is.
            Assert.Equal(error == null ? 1 : 0, _tokens.Rows.Count);
        }

        [Theory]
        [InlineData("unknown-client", Secret)]
        [InlineData(ClientId, "")]
        public void AnUnknownClientOrAMissingSecretIsAnInvalidRequest(string clientId, string secret)
        {
            // Neither case gets invalid_client: an unknown id and an empty secret are both
            // reported as a malformed request.
            Assert.Equal("invalid_request", Token("client_credentials", clientId, secret).Error.Name);
        }

        // A grant type the server has no handler for is answered, not thrown.
        [Theory]
        [InlineData("password")]
        [InlineData("")]
        public void AnUnsupportedGrantTypeIsAnswered(string grantType)
        {
            // The empty string is handled like any other grant type that has no handler.
            Assert.Equal("unsupported_grant_type", Token(grantType, ClientId, Secret).Error.Name);
        }

        // Refresh: the refresh token is replaced by the new one, and only its own client may use it.
        [Fact]
        public void ARefreshTokenIsRotatedAndBoundToItsClient()
        {
            var owner = _apps.FindByClientId(ClientId);
            _apps.Create(App("other-client", "client_credentials", "api"));
            // The seeded token belongs to the default client and carries two scopes, which a
            // refresh must return joined by a space.
            _tokens.Create(new OAuth2ServerToken { Id = Guid.NewGuid(), IdApplication = owner.Id.Value, RefreshToken = "r1", AccessToken = "a1", Scope = new List<string> { "api", "login" } });

            // Another client presenting this refresh token is refused even with a valid secret,
            // and the token is still usable by its owner, as the next call shows.
            Assert.Equal("invalid_grant", Token("refresh_token", "other-client", Secret, "r1").Error.Name);

            var response = Token("refresh_token", ClientId, Secret, "r1");
            Assert.False(response.HasError);
            Assert.Equal("api login", response.Scope);
            Assert.NotEqual("a1", response.AccessToken);
            // The stored row now holds the refresh token just returned, so the old value r1 no
            // longer matches and is refused next.
            Assert.Equal(response.RefreshToken, _tokens.Rows[0].RefreshToken);
            Assert.Equal("invalid_grant", Token("refresh_token", ClientId, Secret, "r1").Error.Name);
        }

        // The server's token response is read back by the client side's response (PrireNor.Defs).
        [Fact]
        public void TheTokenResponseJsonIsReadByTheClientSide()
        {
            var response = Token("client_credentials", ClientId, Secret);

            var read = new PrireNor.Defs.Authentication.OAuth2.Responses.AccessTokenResponse();
            // The server response's ToJson output is parsed by the client library's
            // AccessTokenResponse, so field names and value types must agree on both sides.
            read.PopulateFromJson(response.ToJson());

            Assert.Equal(response.AccessToken, read.AccessToken);
            Assert.Equal("bearer", read.TokenType);
            Assert.Equal(response.ExpiresIn, read.ExpiresIn);
            Assert.Equal("api", read.Scope);
            Assert.Equal(200, read.HttpStatusCode);
        }
    }
}
