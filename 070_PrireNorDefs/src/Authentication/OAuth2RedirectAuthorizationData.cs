/*
 * Builds the JSON for an OAuth2 redirect from an optional state and nonce plus the client
 * configuration's own JSON. Empty state or nonce values are left out rather than written as empty
 * strings.
 */
using Newtonsoft.Json.Linq;

namespace PrireNor.Defs.Authentication
{
    public class OAuth2RedirectAuthorizationData
    {
        public string Nonce
        {
            get;
            set;
        }
        public string State
        {
            get;
            set;
        }
        public OAuth2ClientConfiguration oauth2ClientConfiguration
        {
            get;
            set;
        }

        public JObject ToJson()
        {
            JObject json = new JObject();
            if (!string.IsNullOrEmpty(this.State))
            {
                json.Add("state", this.State);
            }
            if (!string.IsNullOrEmpty(this.Nonce))
            {
                json.Add("nonce", this.Nonce);
            }
            // The configuration is merged after state and nonce, so a key of the same name in its
            // JSON replaces those values. The configuration must be set, or this line throws.
            json.Merge(this.oauth2ClientConfiguration.ToJson());
            return json;
        }
    }
}
