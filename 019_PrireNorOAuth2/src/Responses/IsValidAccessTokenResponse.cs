/*
 * Reports whether an access token is valid, with an HTTP status and an optional error, and
 * converts this to and from JSON. It uses the same shape as InvalidAccessTokenResponse, with an
 * isValid flag in place of success; ToJson writes the flag and then either http_status_code or the
 * error's fields, and PopulateFromJson reads the same keys back.
 */
using PrireNor.Defs.Authentication;
using Newtonsoft.Json.Linq;
using System.Net;

namespace PrireNor.OAuth2.Responses
{
    public class IsValidAccessTokenResponse : IAuthResponse
    {
        #region Implemented properties of the class IsValidAccessTokenResponse: IAuthResponse

        public bool IsValid
        {
            get;
            set;
        }

        public int HttpStatusCode
        {
            get;
            set;
        }

        private AuthErrorResponse _error;
        public AuthErrorResponse Error
        {
            get
            {
                return _error;
            }
            set
            {
                _error = value;
                // Setting an error also copies its status into HttpStatusCode, so the value must
                // not be null.
                this.HttpStatusCode = (int)_error.HttpStatusCode;
            }
        }

        #endregion

        public bool HasError
        {
            get
            {
                if (this._error != null)
                {
                    return true;
                }
                return false;
            }

        }

        public JObject ToJson()
        {
            JObject response = new JObject();
            response.Add("isValid", this.IsValid);
            // Without an error only the status code follows isValid; with one, the error's ToJson
            // fields take its place.
            if (!HasError)
            {
                response.Add("http_status_code", this.HttpStatusCode);
            }
            else
            {
                foreach (var prop in _error.ToJson())
                {
                    response.Add(prop.Key, prop.Value);
                }
            }
            return response;
        }

        public void PopulateFromJson(JObject json)
        {
            if (json != null)
            {   
                JToken val;
                if (json.TryGetValue("isValid", out val))
                {
                    this.IsValid = val.Value<bool>();
                }
                if (json.TryGetValue("http_status_code", out val))
                {
                    this.HttpStatusCode = val.Value<int>();
                }
                // Assigns the field directly so a status read from http_status_code survives;
                // AuthErrorResponse receives the whole object.
                if (json.TryGetValue("error", out val)) {
                    this._error = new AuthErrorResponse(json);
                }
            }
        }
    }
}
