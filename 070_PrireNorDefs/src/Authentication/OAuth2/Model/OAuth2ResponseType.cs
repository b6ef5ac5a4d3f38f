/*
 * Holds the two response_type values, "code" and "id_token", as constants.
 */
namespace PrireNor.Defs.Authentication.OAuth2.Model
{
    public class OAuth2ResponseType
    {
        public static readonly string CODE = "code";
        public static readonly string ID_TOKEN = "id_token";
    }
}
