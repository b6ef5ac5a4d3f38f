/*
 * Creates and reads JSON Web Tokens for the OAuth2 flow. Both createJWT overloads fetch the HMAC
 * key from getValidationKeyFromMachineKey, turn an identity model into typed claims, and let
 * JwtSecurityTokenHandler build, sign and serialize a compact token. decode goes the other way: it
 * reads a token, hand-writes its header and claims as JSON text through the two extract helpers,
 * and parses that text into a JObject. Because both overloads share one key source, any token they
 * issue can be checked with the one configured key.
 */
using System;
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Microsoft.IdentityModel.Tokens;
using PrireNor.Defs.Authentication.OAuth2;
using PrireNor.OAuth2.Model;
using System.Web.Configuration;
using System.Text;

namespace PrireNor.OAuth2.OpenId
{
    public class JWTTool:IJWTTool 
    {
        /// <summary>
        /// Signature and digest URIs given to SigningCredentials to sign with HMAC over SHA-256.
        /// </summary>
        private const string XmlDsigHmacSha256Signature = "http://www.w3.org/2001/04/xmldsig-more#hmac-sha256";
        private const string XmlEncSha256DigestUri = "http://www.w3.org/2001/04/xmlenc#sha256";
        /// <summary>
        /// Value-type labels attached to each claim; numbers and booleans are still stored as
        /// strings, and these URIs only tag them.
        /// </summary>
        private const string IntegerValueType = "http://www.w3.org/2001/XMLSchema#integer";
        private const string StringValueType = "http://www.w3.org/2001/XMLSchema#string";
        private const string BooleanValueType = "http://www.w3.org/2001/XMLSchema#boolean";
        private const string PositionsValueType = "http://www.claims.example/types/positions";
        private const string RolesValueType = "http://www.claims.example/types/roles";

        #region IJWTTool

        public string createJWT(IdToken idToken)
        {
            // The key string becomes bytes through Encoding.Default, so whoever verifies the token
            // must derive key bytes from the same string in the same way.
            String validationKey = getValidationKeyFromMachineKey();

            SigningCredentials signingCredentials = new SigningCredentials(new SymmetricSecurityKey(System.Text.Encoding.Default.GetBytes(validationKey)), 
                XmlDsigHmacSha256Signature, 
                XmlEncSha256DigestUri);

            // Numeric fields go in as their ToString text with the integer label; AUD and ISS
            // appear both as claims and as descriptor values.
            var claims = new List<Claim>
            {
                new Claim(IdToken.AREA_ID_NAME, idToken.AreaId.ToString(), IntegerValueType),
                new Claim(IdToken.AUD_NAME, idToken.AUD, StringValueType),
                new Claim(IdToken.BOSS_ID_NAME, idToken.BossId.ToString(), IntegerValueType),
                new Claim(IdToken.EXP_NAME, idToken.EXP.ToString(), IntegerValueType),
                new Claim(IdToken.IAT_NAME, idToken.IAT.ToString(), IntegerValueType),
                new Claim(IdToken.ISS_NAME, idToken.ISS, StringValueType),
                new Claim(IdToken.SUB_NAME, idToken.SUB, StringValueType),
                new Claim(IdToken.USER_DOMAIN_NAME, idToken.UserDomain, StringValueType),
                new Claim(IdToken.USER_NAME_NAME, idToken.UserName, StringValueType),
            };

            // Email and nonce are optional: a null or empty value leaves the claim out rather than
            // writing an empty one.
            if (!string.IsNullOrEmpty(idToken.Email))
            {
                claims.Add(new Claim(IdToken.EMAIL_NAME, idToken.Email, StringValueType));
            }

            if (!string.IsNullOrEmpty(idToken.Nonce))
            {
                claims.Add(new Claim(IdToken.NONCE_NAME, idToken.Nonce, StringValueType));
            }

            var identity = new ClaimsIdentity(claims, "Custom");

            var tokenDescriptor = new SecurityTokenDescriptor
            {
                Audience = idToken.AUD,
                Issuer = idToken.ISS,
                Subject = identity,
                SigningCredentials = signingCredentials,
            };

            // CreateToken builds and signs the token from the descriptor, and WriteToken
            // serializes it as header.payload.signature in Base64url.
            return new JwtSecurityTokenHandler().WriteToken(new JwtSecurityTokenHandler().CreateToken(tokenDescriptor));
        }

        public string createJWT(OAuth2UserProfile userProfile, string audience, string issuer)
        {
            String validationKey = getValidationKeyFromMachineKey();

            SigningCredentials signingCredentials = new SigningCredentials(new SymmetricSecurityKey(System.Text.Encoding.Default.GetBytes(validationKey)),
                XmlDsigHmacSha256Signature,
                XmlEncSha256DigestUri);

            /* convert array to string */
            string positionsString = JArray.Parse(JsonConvert.SerializeObject(userProfile.Positions)).ToString(Formatting.None);
            // Positions and Roles are serialized and reparsed as arrays so each claim holds
            // compact array text, e.g. a list of "a" and "b" becomes ["a","b"]; JArray.Parse
            // throws when the value is not an array, including null, which serializes as null.
            string rolesString = JArray.Parse(JsonConvert.SerializeObject(userProfile.Roles)).ToString(Formatting.None);

            // Unlike the IdToken overload, Email is always added, and Claim rejects a null value,
            // so each string field here must be set; booleans become True or False through
            // ToString.
            var identity = new ClaimsIdentity(new List<Claim>
            {
                new Claim(OAuth2UserProfile.DOMAIN_NAME, userProfile.Domain, StringValueType),
                new Claim(OAuth2UserProfile.USERNAME_NAME, userProfile.UserName, StringValueType),
                new Claim(OAuth2UserProfile.SCOPE_NAME, userProfile.Scope, StringValueType),
                new Claim(OAuth2UserProfile.IS_ADMINISTRATOR_NAME, userProfile.IsAdministrator.ToString(), BooleanValueType),
                new Claim(OAuth2UserProfile.IS_ENABLED_NAME, userProfile.IsEnabled.ToString(), BooleanValueType),
                new Claim(OAuth2UserProfile.EMAIL_NAME, userProfile.Email, StringValueType),
                new Claim(OAuth2UserProfile.POSITIONS_NAME, positionsString, PositionsValueType),
                new Claim(OAuth2UserProfile.ROLES_NAME, rolesString, RolesValueType),
            }, "Custom");

            // Audience and issuer come from the caller, not from the profile.
            var tokenDescriptor = new SecurityTokenDescriptor
            {
                Audience = audience,
                Issuer = issuer,
                Subject = identity,
                SigningCredentials = signingCredentials,
            };

            return new JwtSecurityTokenHandler().WriteToken(new JwtSecurityTokenHandler().CreateToken(tokenDescriptor));
        }



        /// <summary>
        /// Yields {"header":{...},"payload":{...}} for a readable token and {} otherwise; ReadToken
        /// does not validate signature or lifetime, so the result only shows what the token
        /// contains.
        /// </summary>
        public  JObject decode(string jwtToken)
        {
            JwtSecurityTokenHandler jwtSecurityTokenHandler = new JwtSecurityTokenHandler();

            StringBuilder _logBuilder = new StringBuilder();

            if (jwtSecurityTokenHandler.CanReadToken(jwtToken))
            {
                JwtSecurityToken jt = jwtSecurityTokenHandler.ReadToken(jwtToken) as JwtSecurityToken;

                _logBuilder.Append("{");

                //Header
                _logBuilder.Append(extractHeaderFromJWT(jt.Header));

                _logBuilder.Append(",");

                //Payload
                _logBuilder.Append(extractPayloadFromJWT(jt.Claims));                               

                _logBuilder.Append("}");
            }
            else
            {
                _logBuilder.Append("{}");
            }

            // JObject.Parse throws if the hand-built text is not valid JSON.
            return JObject.Parse(_logBuilder.ToString());
        }
        #endregion
        #region UTILS

        /// <summary>
        /// Writes every header entry as a quoted key and value; values go through their ToString
        /// and, unlike claim values, are not escaped.
        /// </summary>
        private string extractHeaderFromJWT(System.IdentityModel.Tokens.Jwt.JwtHeader headers)
        {
            StringBuilder _logBuilder = new StringBuilder();

            _logBuilder.Append("\"header\": {");

            //Add every header
            var headerEnumerator = headers.GetEnumerator();
            while (headerEnumerator.MoveNext())
            {
                _logBuilder.Append('"');
                _logBuilder.Append(headerEnumerator.Current.Key);
                _logBuilder.Append("\":\"");
                _logBuilder.Append(headerEnumerator.Current.Value);
                _logBuilder.Append("\"");
                _logBuilder.Append(",");
            }

            // Drops the comma left after the last entry before closing the object.
            _logBuilder.Remove(_logBuilder.Length - 1, 1);
            _logBuilder.Append("}");

            return _logBuilder.ToString();
        }

        /// <summary>
        /// Writes each claim as a string pair keyed by its type, so a claim type that occurs twice
        /// is written as two keys.
        /// </summary>
        private string extractPayloadFromJWT(IEnumerable<Claim> claims)
        {
            StringBuilder _logBuilder = new StringBuilder();

            _logBuilder.Append("\"payload\":{");

            //Add every claim
            foreach (Claim claim in claims)
            {
                _logBuilder.Append('"');
                _logBuilder.Append(claim.Type);
                _logBuilder.Append("\":\"");
                // Backslashes are doubled before quotes are escaped; in the other order the
                // backslash added for a quote would be doubled again. For example a\b"c becomes
                // a\\b\"c.
                string sClaimValue = claim.Value;
                // Backslashes and double quotes in claim values are escaped.
                if (sClaimValue.Contains(@"\"))
                {
                    sClaimValue = sClaimValue.Replace(@"\",@"\\");
                }
                if (sClaimValue.Contains("\""))
                {
                    sClaimValue = sClaimValue.Replace("\"", "\\\"");
                }                
                _logBuilder.Append(sClaimValue);
                _logBuilder.Append("\"");
                _logBuilder.Append(",");
            }

            //Remove the last ","
            _logBuilder.Remove(_logBuilder.Length - 1, 1);
            _logBuilder.Append("}");

            return _logBuilder.ToString();
        }

        /// <summary>
        /// Takes the validationKey from the system.web/machineKey configuration section and falls
        /// back to the built-in constant when the section is absent or its key is empty; the key is
        /// used as text and is not decoded from hex.
        /// </summary>
        private string getValidationKeyFromMachineKey()
        {
            const String machinekeyvalidationkey = "VALIDATION_KEY_PLACEHOLDER";
            var _validationKey = machinekeyvalidationkey;
            MachineKeySection mc = (MachineKeySection)System.Web.Configuration.WebConfigurationManager.GetSection("system.web/machineKey");
            if (mc != null && !String.IsNullOrEmpty(mc.ValidationKey))
            {
                _validationKey = mc.ValidationKey;
            }
            return _validationKey;
        }
        #endregion
    }
}
