/*
 * Holds the response type values code and id_token as static readonly strings.
 */
namespace PrireNor.OAuth2.Model
{
    public class OAuth2ResponseType
    {
        public static readonly string CODE = "code";
        public static readonly string ID_TOKEN = "id_token";

    }
}
