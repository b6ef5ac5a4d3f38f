/*
 * Carries the result of an access-token check as a success flag, an HTTP status and an optional
 * AuthErrorResponse, and converts it to and from a JObject. ToJson either merges the error's own
 * JSON into the result or writes http_status_code alone, and PopulateFromJson reads those same
 * keys back.
 */
using System;
using System.Net;
using PrireNor.Defs.Authentication;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PrireNor.Defs.Authentication.OAuth2.Responses
{
    public class InvalidAccessTokenResponse : IAuthResponse
    {
        private AuthErrorResponse _error;
        
        public Boolean Success { get; set; }
        public int HttpStatusCode { get; set; }
        public AuthErrorResponse Error
        {
            get
            {
                return _error;
            }
            set
            {
                _error = value;
                // Keeps HttpStatusCode in step with the error, so the value assigned must not be
                // null, because its HttpStatusCode is read here.
                HttpStatusCode = (int)_error.HttpStatusCode;
            }
        }
        public Boolean HasError
        {
            get
            {
                if (_error != null) return true;
                return false;
            }
        }
        public JObject ToJson()
        {
            var json = new JObject();
            json.Add("success", this.Success);

            if (HasError)
            {
                var jsonError = this._error.ToJson();

                // Error properties are copied to the top level, so their names must not repeat
                // success, since JObject.Add rejects a duplicate property name.
                foreach (var item in jsonError)
                {
                    json.Add(item.Key, item.Value);
                }
            }
            else
            {
                json.Add("http_status_code", HttpStatusCode);
            }
            
            return json;
        }
        public void PopulateFromJson(JObject json)
        {
            if (json != null)
            {
                JToken token;

                if (json.TryGetValue("success", out token))
                {
                    Success = token.Value<Boolean>();
                }
                if (json.TryGetValue("http_status_code", out token))
                {
                    HttpStatusCode = token.Value<int>();
                }

                if (json.TryGetValue("error", out token))
                {
                    // The whole object, not only the error token, goes to AuthErrorResponse, and
                    // the field is set directly, so HttpStatusCode keeps the value read above.
                    _error = new AuthErrorResponse(json);

                }
            }
        }
    }
}
