using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Http;
using System.Web.SessionState;
using PrireNor.UI;
using PrireNor.UI.WFBiz;
using PrireNor.Defs;
using Prirenor.UtilCommon.Logger.EventLogCore;
using PrireNor.Defs.Extensions;
using PrireNor.Web.Services.Rest.ExceptionManagement;
using Prirenor.Diagnostics.Collector;
using Prirenor.Injection;
using Prirenor.UtilCommon.JSON;
using Newtonsoft.Json.Linq;
using JSONException = PrireNor.Web.Services.Rest.ExceptionManagement.JSONException;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Web.Services.Rest.Base
{
    /// <summary>
    /// Base handler controller
    /// </summary>
    public abstract class BaseHandlerController : CSite, IHttpHandler, IRequiresSessionState
    {
        /// <summary>
        /// Unkown parameter defined as -1
        /// </summary>
        protected const int UNKNOWN = -1;
        /// <summary>
        /// Http context
        /// </summary>
        protected HttpContext _context;
        /// <summary>
        /// Router method that resolves the given request
        /// </summary>
        /// <param name="context"></param>
        public abstract void DoRequest(HttpContext context);
        /// <summary>
        /// Serializes the given result and return to the caller
        /// </summary>
        /// <param name="context"></param>
        /// <param name="model"></param>
        protected abstract void RenderResult(HttpContext context, BaseHandlerModel model);
        /// <summary>
        /// Handler context
        /// </summary>
        protected HttpContext HandlerContext
        {
            get
            {
                return _context;
            }

            set
            {
                _context = value;
            }
        }

        /// <summary>
        /// Default constructor
        /// </summary>
        public BaseHandlerController()
        {
            this.m_bIgnoreReferer = true;
        }

        /// <summary>
        /// Creates a new object and sets the specified context
        /// </summary>
        /// <param name="context"></param>
        public BaseHandlerController(HttpContext context)
        {
            this._context = context;
            this.m_bIgnoreReferer = true;
        }

        #region Validations
        /// <summary>
        /// Process request
        /// </summary>
        /// <param name="context"></param>
        public sealed override void ProcessRequest(HttpContext context)
        {
            try
            {
                // The context is stored before dispatch so that helpers reading HandlerContext
                // during DoRequest see the current request.
                this.HandlerContext = context;
                this.DoRequest(context);
            }
            catch (JSONException jsonException)
            {
                // A JSONException is written to the response as a JSON error body and is not
                // rethrown, so the request ends normally.
                this.RenderException(jsonException);
            }
            catch (HttpResponseException responseException)
            {
                // An HttpResponseException is logged with the request URL and then rethrown so
                // that its own response is kept.
                string message = String.Concat("ASHX HANDLER SERVICE:\r\n", context.Request.Url, "\r\n");
                message += UtilServer.ExtractException(responseException);
                ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteErrorInEventLog(message);
                throw responseException;
            }
            catch (Exception ex)
            {
                string message = String.Concat("ASHX HANDLER SERVICE:\r\n", context.Request.Url, "\r\n");
                message += UtilServer.ExtractException(ex);
                DiagnosticEvent.DiagnoseException(ex);
                ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteErrorInEventLog(message);

                // Defaults to 500; only an AuthenticationException changes it, to 401.
                int statusCode = 500;
                // A BaseHandlerException already carries its status code, so it is rethrown as is
                // after logging instead of being wrapped again.
                if (ex is BaseHandlerException)
                {
                    throw;
                }

                if (ex is AuthenticationException)
                {
                    statusCode = 401;
                }

                // The generic text is used unless there is an inner exception, whose message is
                // JSON-encoded and sent to the caller instead.
                string errorMessage = "Could not process the request";
                if (ex.InnerException != null)
                {
                    errorMessage = ex.InnerException.GetMessageEncodedJson();
                }

                throw new BaseHandlerException(statusCode, errorMessage, ex);
            }

            // This is reached only when DoRequest returns or a JSONException was rendered; every
            // other path throws before it.
            base.OnUnload(EventArgs.Empty);
        }

        /// <summary>
        /// Gets an integer value from the request, -1 if it is not present
        /// </summary>
        protected int GetInteger(HttpContext context, string key, bool required)
        {
            // A missing or empty parameter comes back as null here, so a value of "0" still parses
            // as 0 and not as UNKNOWN.
            object value = this.GetHttpValue(context, key, required);
            if (value != null)
            {
                // Throws FormatException or OverflowException for non-numeric or out-of-range
                // text, for example "abc" or "3000000000".
                return Convert.ToInt32(value);
            }

            return UNKNOWN;
        }

        /// <summary>
        /// Gets a long value from the request, -1 if it is not present
        /// </summary>
        protected long GetLong(HttpContext context, string key, bool required)
        {
            object value = this.GetHttpValue(context, key, required);
            if (value != null)
            {
                return Convert.ToInt64(value);
            }

            return -1L;
        }

        /// <summary>
        /// Gets a guid value from the request, empty guid if it is not present or invalid
        /// </summary>
        protected Guid GetGuid(HttpContext context, string key, bool required)
        {
            object value = this.GetHttpValue(context, key, required);
            Guid result = Guid.Empty;
            if (value == null)
            {
                return result;
            }

            // A value that is not a valid GUID is not an error; TryParse leaves result as
            // Guid.Empty.
            Guid.TryParse(Convert.ToString(value), out result);
            return result;
        }

        /// <summary>
        /// Gets an integer value from the request, the default value if it is not present
        /// </summary>
        protected int GetInteger(HttpContext context, string key, bool required, int defaultValue)
        {
            object value = this.GetHttpValue(context, key, required);
            if (value != null)
            {
                return Convert.ToInt32(value);
            }

            return defaultValue;
        }

        /// <summary>
        /// Gets a long value from the request, the default value if it is not present
        /// </summary>
        protected long GetInteger(HttpContext context, string key, bool required, long defaultValue)
        {
            object value = this.GetHttpValue(context, key, required);
            if (value != null)
            {
                return Convert.ToInt64(value);
            }

            return defaultValue;
        }

        /// <summary>
        /// Gets an integer value from the json, -1 if it is not present
        /// </summary>
        protected int GetInteger(JToken json, string key, bool required)
        {
            object value = this.GetJsonValue(json, key, required);
            if (value != null)
            {
                return Convert.ToInt32(value);
            }

            return UNKNOWN;
        }

        /// <summary>
        /// Gets a long value from the json, -1 if it is not present
        /// </summary>
        protected long GetLong(JToken json, string key, bool required)
        {
            object value = this.GetJsonValue(json, key, required);
            if (value != null)
            {
                return Convert.ToInt64(value);
            }

            return -1L;
        }

        /// <summary>
        /// Gets a string value from the request, empty if it is not present
        /// </summary>
        protected string GetString(HttpContext context, string key, bool required)
        {
            object value = this.GetHttpValue(context, key, required);
            if (value != null)
            {
                return Convert.ToString(value);
            }

            return string.Empty;
        }

        /// <summary>
        /// Gets a string value from the request, the default value if it is not present
        /// </summary>
        protected string GetString(HttpContext context, string key, bool required, string defaultValue)
        {
            object value = this.GetHttpValue(context, key, required);
            if (value != null)
            {
                return Convert.ToString(value);
            }

            return defaultValue;
        }

        /// <summary>
        /// Gets a string value from the json, empty if it is not present
        /// </summary>
        protected string GetString(JToken json, string key, bool required)
        {
            object value = this.GetJsonValue(json, key, required);
            if (value != null)
            {
                return Convert.ToString(value);
            }

            return string.Empty;
        }

        /// <summary>
        /// Gets a boolean value from the request, false if it is not present
        /// </summary>
        protected bool GetBool(HttpContext context, string key, bool required)
        {
            object value = this.GetHttpValue(context, key, required);
            // Convert.ToBoolean on a string accepts only "true" or "false" in any case; "1" or
            // "yes" throws FormatException.
            return value != null && Convert.ToBoolean(value);
        }

        /// <summary>
        /// Gets a boolean value from the request, the default value if it is not present
        /// </summary>
        protected bool GetBool(HttpContext context, string key, bool required, bool defaultValue)
        {
            object value = this.GetHttpValue(context, key, required);
            if (value != null)
            {
                return Convert.ToBoolean(value);
            }

            return defaultValue;
        }

        /// <summary>
        /// Gets a date value from the request, today if it is not present
        /// </summary>
        protected DateTime GetDateTime(HttpContext context, string key, bool required)
        {
            object value = this.GetHttpValue(context, key, required);
            if (value != null)
            {
                // Parsing uses the culture of the current thread, so the same text can give
                // different dates on different servers.
                return Convert.ToDateTime(value);
            }

            // DateTime.Today is the local server date at midnight.
            return DateTime.Today;
        }

        /// <summary>
        /// Gets a date value from the request, the default value if it is not present
        /// </summary>
        protected DateTime GetDateTime(HttpContext context, string key, bool required, DateTime defaultValue)
        {
            object value = this.GetHttpValue(context, key, required);
            if (value != null)
            {
                return Convert.ToDateTime(value);
            }

            return defaultValue;
        }

        /// <summary>
        /// Gets a date value from the request when a default value is given, otherwise null
        /// </summary>
        protected DateTime? GetDateTime(HttpContext context, string key, bool required, DateTime? defaultValue)
        {
            // With no default the request is never read, so null is returned even when the
            // parameter is present or required.
            if (defaultValue.HasValue)
            {
                return this.GetDateTime(context, key, required, defaultValue.Value);
            }

            return null;
        }

        /// <summary>
        /// Finds the value of the key in the request, throws an exception if it is required and not present
        /// </summary>
        protected object GetHttpValue(HttpContext context, string key, bool required)
        {
            object result = null;
            // An empty string counts as absent, so a required parameter sent as "key=" still
            // throws.
            if (!string.IsNullOrEmpty(context.Request[key]))
            {
                // HttpRequest's indexer searches the query string, form, cookies and server
                // variables, in that order.
                result = context.Request[key];
            }

            if (result == null)
            {
                if (required)
                {
                    throw new ServiceArgumentException("The parameter value " + key + " is required. Invalid Arguments.");
                }
            }

            return result;
        }

        /// <summary>
        /// Finds the value of the key in the json, throws an exception if it is required and not present
        /// </summary>
        protected string GetJsonValue(JToken json, string key, bool required)
        {
            string result = null;
            // The key is a JSON path, so a dotted name such as "a.b" reads a nested property. An
            // explicit JSON null gives an empty string, not null, so it passes the required check.
            JToken token = json.SelectToken(key);
            if (token != null)
            {
                result = token.ToString();
            }

            if (result == null)
            {
                if (required)
                {
                    throw new ServiceArgumentException("The parameter value " + key + " is required. Invalid Arguments.");
                }
            }

            return result;
        }

        /// <summary>
        /// Checks whether the parameter name starts with an internal form prefix
        /// </summary>
        protected bool IsInternalParameter(string parameterName)
        {
            // Throws ArgumentOutOfRangeException for names shorter than two characters. Only the
            // first two characters are compared with the form prefixes.
            string prefix = parameterName.Substring(0, 2);
            if (prefix == MagicFormDefs.pfxHidden || prefix == MagicFormDefs.pfxEntity || prefix == MagicFormDefs.pfxFact || prefix == MagicFormDefs.pfxJoinSrch || prefix == MagicFormDefs.pfxEvent || prefix == MagicFormDefs.pfxInternal || prefix == MagicFormDefs.pfxOutput || prefix == MagicFormDefs.pfxInternalOutput || prefix == MagicFormDefs.pfxSort || prefix == MagicFormDefs.pfxInternalSort || prefix == MagicFormDefs.pfxSearchList)
            {
                return true;
            }

            return false;
        }
        #endregion

        /// <summary>
        /// Renders the exception as json
        /// </summary>
        /// <param name="ex"></param>
        protected void RenderException(JSONException ex)
        {
            this.Context.Response.ContentType = "application/json";
            // Expires of -1 and no-cache keep clients from caching the error reply.
            this.Context.Response.Expires = -1;
            this.Context.Response.AddHeader("Cache-Control", "no-cache");
            var json = new JSONObject();
            json.put("status", "error");
            // The reply has the shape {"status":"error","code":...,"type":...,"message":...},
            // where type is the exception's class name.
            json.put("code", ex.JsonCode);
            json.put("type", ex.GetType().Name);
            json.put("message", ex.GetMessageEncodedJson());
            this.Context.Response.Write(json.ToString());
        }

        /// <summary>
        /// Verify the authentication
        /// </summary>
        /// <param name="context"></param>
        private bool VerifyAuthentication(HttpContext context)
        {
            var actionExcluded = GetExcludedActions();
            return this.VerifyActions(actionExcluded, context);
        }

        private bool VerifyActions(List<string> actions, HttpContext context)
        {
            // Returns false only when the action matches an excluded name, ignoring case. A
            // missing or empty action always gives true.
            string action = context.Request["action"];
            if (!string.IsNullOrEmpty(action))
            {
                foreach (var actionExcluded in actions)
                {
                    if (string.Compare(actionExcluded, action, true) == 0)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// A new list is built on every call, so callers may change it without affecting later
        /// calls.
        /// </summary>
        private List<string> GetExcludedActions()
        {
            var actions = new List<string>
            {
                "authenticateUser",
                "getDomains"
            };

            return actions;
        }
    }
}
