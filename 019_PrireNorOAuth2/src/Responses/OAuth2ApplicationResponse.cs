/*
 * Wraps the result of looking up an OAuth2ServerApp: a success flag, the application and an
 * optional error. ToJson always writes success and data, where data is the application turned into
 * JSON by JObject.FromObject or an empty object, then appends the error's fields. PopulateFromJson
 * reads data back into Application with ToObject. Unlike the token responses, this type carries no
 * HTTP status.
 */
using PrireNor.Defs.Authentication;
using PrireNor.OAuth2.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PrireNor.OAuth2.Responses
{
    public class OAuth2ApplicationResponse : IAuthResponse
    {
        #region Implemented properties of the class OAuth2ApplicationResponse: IAuthResponse

        public bool Success
        {
            get;
            set;
        }

        /// <summary>
        /// Built anew on every read, so changes to the returned object do not reach Application.
        /// </summary>
        public JObject Data
        {
            get
            {
                if(this.Application != null)
                {
                    return  JObject.FromObject(this.Application);
                } else
                {
                    return new JObject();
                }
            }
        }


        public OAuth2ServerApp Application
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
            // Unlike the token responses, the setter touches no status, and null simply clears the
            // error.
            set
            {
                _error = value;
                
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

        #region Implemented class OAuth2ApplicationResponse

        public JObject ToJson()
        {
            JObject response = new JObject();

            response.Add("success", Success);
            response.Add("data", this.Data??new JObject());

            if (HasError)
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
            if(json!= null)
            {
                JToken val;
                if (json.TryGetValue("success", out val))
                {
                    this.Success = val.Value<bool>();
                }
                if (json.TryGetValue("data", out val))
                {
                    // ToObject maps the data fields onto OAuth2ServerApp by name, so the round
                    // trip works only while FromObject and ToObject use the same property names.
                    this.Application = val.ToObject<OAuth2ServerApp>();
                }
                if (json.TryGetValue("error", out val))
                {
                    this._error = new AuthErrorResponse(json);
                }
            }
        }

        #endregion
    }
}
