using PrireNor.Defs.Authentication.OAuth2;
using PrireNor.OAuth2.Model;
using Newtonsoft.Json.Linq;

namespace PrireNor.OAuth2.OpenId
{
    /// <summary>
    /// Invokes all methods available using JWT
    /// </summary>
    public interface IJWTTool
    {
        string createJWT(IdToken idToken);
        /// <summary>
        /// Builds the token from a user profile, with the audience and issuer supplied by the
        /// caller.
        /// </summary>
        string createJWT(OAuth2UserProfile userProfile, string audience, string issuer);
        JObject decode(string jwtToken);
    }
}
