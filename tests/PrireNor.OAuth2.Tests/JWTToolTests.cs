/*
 * Builds JWTs with JWTTool from an id token or from a user profile, then reads them back with the
 * same tool's decode. The decoded result is indexed first by "header" or "payload" and then by
 * claim name.
 */
using System;
using System.Collections;
using PrireNor.Defs.Authentication.OAuth2;
using PrireNor.OAuth2.Model;
using PrireNor.OAuth2.OpenId;
using Xunit;

namespace PrireNor.OAuth2.Tests
{
    public class JWTToolTests
    {
        // Id tokens are HMAC-SHA256 JWTs whose claims decode back.
        [Fact]
        public void AnIdTokenIsASignedJwtWhoseClaimsDecode()
        {
            var tool = new JWTTool();
            var jwt = tool.createJWT(new IdToken { ISS = "https://issuer/", SUB = "7", AUD = "https://app/cb", EXP = 2000000000, IAT = 1000000000, UserDomain = "domain", UserName = "ann", AreaId = 3, BossId = 2, Nonce = "n-1" });

            // A compact JWT is a header, a payload and a signature joined by dots, so the token
            // must split into exactly three parts.
            Assert.Equal(3, jwt.Split('.').Length);
            var decoded = tool.decode(jwt);
            Assert.Equal("HS256", (string)decoded["header"]["alg"]);
            Assert.Equal("ann", (string)decoded["payload"][IdToken.USER_NAME_NAME]);
            Assert.Equal("n-1", (string)decoded["payload"][IdToken.NONCE_NAME]);
            // A claim left unset on the IdToken, such as the email here, reads back as null.
            Assert.Null(decoded["payload"][IdToken.EMAIL_NAME]);
        }

        // A user profile token carries the positions and roles as JSON arrays, and decodes back.
        [Fact]
        public void AProfileTokenCarriesThePositionsAndRolesAndDecodes()
        {
            var tool = new JWTTool();
            var profile = new OAuth2UserProfile { Domain = "domain", UserName = "ann", Scope = "login", IsEnabled = true, Email = "ann@mail.example", Positions = new ArrayList { "Clerk" }, Roles = new ArrayList { "Approver", "Auditor" } };

            var payload = tool.decode(tool.createJWT(profile, "https://app/", "https://issuer/"))["payload"];

            // Each list travels as one string claim that holds its JSON array text, so the
            // assertion compares against the serialized text, not against a list.
            Assert.Equal("[\"Clerk\"]", (string)payload[OAuth2UserProfile.POSITIONS_NAME]);
            Assert.Equal("[\"Approver\",\"Auditor\"]", (string)payload[OAuth2UserProfile.ROLES_NAME]);
        }

        [Fact]
        public void AnUnreadableTokenDecodesToAnEmptyObject()
        {
            // Input that doesn't have the dot-separated parts gives an empty result instead of an
            // exception, so callers can check for emptiness.
            Assert.Empty(new JWTTool().decode("not-a-jwt"));
        }
    }
}
