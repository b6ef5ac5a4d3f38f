using System;
using System.Web;
using System.Collections.Specialized;
using PrireNor.Defs;


namespace PrireNor.Web.Services.Rest.Base.Util
{
    /// <summary>
    /// Helper to manage Query String of side
    /// </summary>
    class QueryStringHelper
    {
        private HttpContext _context;
        private NameValueCollection _keyValueList;
        /// <summary>
        /// Store query string pairs by name
        /// </summary>
        public NameValueCollection KeyValueList
        {
            get
            {
                return this._keyValueList;
            }
            set
            {
                this._keyValueList = value;
            }
        }
        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="context"></param>
        public QueryStringHelper(HttpContext context)
        {
            this._context = context;
            // Query string pairs take precedence; the form is used only when the query string is
            // empty. The getters below read Request directly and ignore this collection.
            this._keyValueList = context.Request.QueryString.Count > 0 ? context.Request.QueryString : context.Request.Form;
        }

        /// <summary>
        /// Finds the expecifyied key in the Query String list and returns its value if it exists, other option is to "throw" an exception if the key is not optional or returns the default value specified
        /// 
        /// If the key is optional and the default value is not specified, the method returns null
        /// </summary>
        public bool? GetHttpValue(string key, bool required, bool? defaultValue)
        {
            bool? result = null;
            string localResult = this.GetHttpValue(key, required);
            // An empty value also falls back to the default, while GetHttpValue(key, required)
            // returns it as "".
            if (!String.IsNullOrEmpty(localResult))
            {
                // Only "true" or "false", in any case, are accepted; other text throws
                // FormatException.
                result = Convert.ToBoolean(localResult);
            }
            else
            {
                result = defaultValue;
            }
            return result;
        }

        /// <summary>
        /// Finds the expecifyied key in the Query String list and returns its value if it exists, other option is to "throw" an exception if the key is not optional or returns the default value specified
        /// 
        /// If the key is optional and the default value is not specified, the method returns null
        /// </summary>
        public int? GetHttpValue(string key, bool required, int? defaultValue)
        {
            int? result = null;
            string localResult = this.GetHttpValue(key, required);
            if (!String.IsNullOrEmpty(localResult))
            {
                // Non-numeric or out-of-range text throws, and does not fall back to the default.
                result = Convert.ToInt32(localResult);
            }
            else
            {
                result = defaultValue;
            }
            return result;
        }

        /// <summary>
        /// Finds the expecifyied key in the Query String list and returns its value if it exists, other option is to "throw" an exception if the key is not optional or returns the default value specified
        /// 
        /// If the key is optional and the default value is not specified, the method returns null
        /// </summary>
        public string GetHttpValue(string key, bool required, string defaultValue)
        {
            string result = null;
            string localResult = this.GetHttpValue(key, required);
            if (!String.IsNullOrEmpty(localResult))
            {
                result = localResult;
            }
            else
            {
                result = defaultValue;
            }
            return result;
        }

        /// <summary>
        /// Finds the expecifyied key in the Query String list and returns its value if it exists, other option is to "throw" an exception if the key is not optional
        /// 
        /// If the key is optional and the default value is not specified, the method returns null
        /// </summary>
        public string GetHttpValue(string key, bool required)
        {
            // Finds the entry in the query string and cookies
            string result = this._context.Request[key];
            // Only null counts as missing here, so an empty value satisfies required. This differs
            // from BaseHandlerController.GetHttpValue.
            if (result != null)
            {
                return result;
            }
            else
            {
                if (required)
                {
                    // The missing-value error is raised as a 400 BaseHandlerException, which
                    // ProcessRequest rethrows without wrapping.
                    throw new BaseHandlerException(400, String.Concat("The value ", key, " is required. Arguments Invalid."));
                }
            }

            return null;
        }
    }
}
