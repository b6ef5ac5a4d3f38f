/*
 * Carries the outcome of an access-token check as a success flag, an HTTP status and an optional
 * error, and converts it to and from JSON. ToJson writes success and then either http_status_code
 * or the error's own fields; PopulateFromJson reads those keys back, so the two methods must be
 * changed together.
 */
using PrireNor.Defs.Authentication;
using Newtonsoft.Json.Linq;
using System.Net;

namespace PrireNor.OAuth2.Responses
{
    public class InvalidAccessTokenResponse : IAuthResponse
    {
        #region Implemented properties of the class InvalidAccessTokenResponse: IAuthResponse

        public bool Success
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

        #region Implemented class InvalidAccessTokenResponse

        public JObject ToJson()
        {
            JObject response = new JObject();
            response.Add("success", Success);

            // The status code is written only when there is no error; otherwise the error's ToJson
            // supplies the remaining fields.
            if (!HasError)
            {
                response.Add("http_status_code", HttpStatusCode);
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
                if (json.TryGetValue("success", out val))
                {
                    this.Success = val.Value<bool>();
                }
                if (json.TryGetValue("http_status_code", out val))
                {
                    this.HttpStatusCode = val.Value<int>();
                }
                // Assigns the field directly, skipping the setter, so a status read from
                // http_status_code is kept; the whole object, not only the error token, is passed
                // to AuthErrorResponse.
                if (json.TryGetValue("error", out val)) {
                    this._error = new AuthErrorResponse(json);
                }
            }
        }
        #endregion
    }
}
