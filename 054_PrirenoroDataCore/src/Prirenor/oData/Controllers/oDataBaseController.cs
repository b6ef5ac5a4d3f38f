using Prirenor.oData.Core.Exceptions;
using Prirenor.oData.Core.Metadata;
using Prirenor.oData.Core.Response;
using Prirenor.oData.Core.Routing;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Web.Http;
using System.Net.Http.Headers;
using System.Net;

namespace Prirenor.oData.Controllers
{
    /* Base class of all oData controllers that contains the common methods */
    public abstract class oDataBaseController : ApiController
    {
        /// <summary>
        /// Any request path containing this token is answered with the model XML instead of being
        /// routed.
        /// </summary>
        protected const string METADATA_TOKEN = "$metadata";
        internal oDataRouteManager _routeManager;
        internal MetadataManager _metadataManager = MetadataManager.Instance;

        /* Constructor */
        public oDataBaseController()
        {
            // Each controller instance builds its own route manager, so the reflected routes are
            // cached per instance.
            _routeManager = new oDataRouteManager(this);
        }

        /* Method to obtain an Xml descriptor (for the model generation) */
        internal abstract MetadataModel GetModel(string url = null);

        /* Method to obtain its own OData address */
        internal abstract string GetPrefix(string url = null);

        /* call back to the inherited instance, after processing url */
        public abstract void CallBackResponse(string url, JObject querystring, JObject body, JToken data);

        /* call back to the inherited instance, when an error occurs */
        public abstract void CallBackError(string message, string status = null);

        /* action event handlers */
        public delegate void RegisterCacheHandler();
        public delegate void UnregisterCacheHandler();

        /// <summary>
        /// Raised before any work in GetData; the matching unregister event is raised in the
        /// finally block, so it fires on both success and exception.
        /// </summary>
        public event RegisterCacheHandler RegisterIsODataInOperationalCache;
        public event UnregisterCacheHandler UnregisterIsODataFromOperationalCache;

        /* process the query */
        [Route("{*url}")]
        [HttpGet]
        [HttpPost]
        public async Task<HttpResponseMessage> GetData(string url, [FromBody] JObject body, string querystring = null)
        {
            // The try/finally pairs every register event with an unregister event, even when
            // routing or validation throws.
            try
            {
                //trigger event to register is odata group in cache
                RegisterIsODataInOperationalCache?.Invoke();


                // check if the url is requesting metadata
                if (!(string.IsNullOrEmpty(url)) && url.Contains(METADATA_TOKEN))
                    return GetMetadata();


                // Extract the query string to have it already available when needed
                JObject queryJsonString = null;
                // The query string is parsed only after the metadata check, so a malformed query
                // string never blocks a metadata request.
                queryJsonString = ExtractJsonFromQueryString(querystring);


                // get the raw response from the execution of the route
                oDataRouteResponse response = _routeManager.ExecuteRoute(url, body, queryJsonString);


                // Wrap the response into a valid oData response
                ResponseBuilder builder = new ResponseBuilder(this, url);
                // WrapResult receives the same parsed query string that the route manager used, so
                // routing and wrapping see the same options.
                var value = builder.WrapResult(url, queryJsonString, response);

                //callback to inherited
                CallBackResponse(url, queryJsonString, body, value);

                return GenerateODataResponse(value);
            }
            finally
            {
                //trigger event to unregister is odata group in cache
                UnregisterIsODataFromOperationalCache?.Invoke();
            }
        }

        /* process the metadata */
        [HttpGet]
        [Route("{*$metadata*}")]
        public HttpResponseMessage GetMetadata()
        {
            // build raw url and prefix and remove apicontroller prefix
            string url = this.Request.RequestUri.OriginalString;
            string prefix = GetPrefix();

            // remove the prefix from the url
            int i = url.IndexOf(prefix, 0);
            url = url.Substring(i + prefix.Length + 1, url.Length - (i + prefix.Length + 1));

            // get the model with specific url
            MetadataModel modelByKey = GetModel(url);
            var responseMsg = new HttpResponseMessage();
            responseMsg.StatusCode = HttpStatusCode.OK;
            // The model is looked up using the path that remains after the prefix, which lets
            // dynamic controllers select a model by its first segment.
            responseMsg.Content = new StringContent(modelByKey.Xml);
            responseMsg.Content.Headers.ContentType = new MediaTypeHeaderValue("application/xml");
            responseMsg.Content.Headers.Add("OData-Version", "4.0");
            return responseMsg;
        }


        /* Builds a complete OData response */
        private HttpResponseMessage GenerateODataResponse(JToken result)
        {
            var response = new HttpResponseMessage();
            response.StatusCode = HttpStatusCode.OK;
            response.Content = new JsonContent(result);
            response.Content.Headers.Add("OData-Version", "4.0");
            response.Content.Headers.Add("Access-Control-Allow-Origin", "*");
            // TryAddWithoutValidation is used so that the odata.metadata parameter is set exactly
            // as written.
            response.Content.Headers.TryAddWithoutValidation("Content-Type", "application/json; odata.metadata=minimal");
            return response;
        }

        private JObject ExtractJsonFromQueryString(string queryString = null)
        {
            // An explicit query string takes precedence; otherwise the request URI's query is
            // used, with a leading '?' removed.
            var raw = queryString ?? Request.RequestUri.Query;

            if (raw.StartsWith("?"))
                raw = raw.Substring(1);

            return TokenizeQueryString(raw);
        }

        /* extracts the json value from all parameters in the uri string */
        private JObject TokenizeQueryString(string query)
        {
            var json = new JObject();
            String key = null;
            String value = null;
            String currentValue = "";
            bool inParenthesis = false;
            int depth = 0;

            // '=' and '&' inside parentheses stay part of the current value. For example,
            // "$filter=(a=1&b=2)&x=1" yields two keys: $filter and x.
            foreach (var c in query)
            {
                if (c == '(')
                    depth++;

                if (c == ')' && depth > 0)
                    depth--;

                inParenthesis = depth > 0;

                if (!inParenthesis)
                {
                    if (c == '=')
                    {
                        key = System.Net.WebUtility.UrlDecode(currentValue);
                        currentValue = "";

                    }
                    else if (c == '&')
                    {
                        value = currentValue;
                        currentValue = "";
                        // JObject.Add throws on a duplicate key, so a parameter that is repeated
                        // in the query string fails the request.
                        json.Add(key, ExtractJsonFromParameter(key, value));
                    }
                    else
                    {
                        currentValue += c.ToString();
                    }
                }
                else
                {
                    currentValue += c.ToString();
                }

            }
            // The last parameter has no trailing '&', so it is added here once the loop ends.
            if (currentValue.Length > 0)
            {
                value = currentValue;
                json.Add(key, ExtractJsonFromParameter(key, value));
            }
            
            return json;
        }

        /* extracts the json value from the specified parameter in the uri string */
        private JToken ExtractJsonFromParameter(String key, String value)
        {
            string decoded = null;

            try
            {
                decoded = System.Net.WebUtility.UrlDecode(value);

                // System options starting with '$' are kept as raw strings; every other parameter
                // must be valid JSON.
                if (key.StartsWith("$"))
                    return new JValue(decoded);

                var descrialized = JsonConvert.DeserializeObject<JToken>(decoded);
                return descrialized;
            }
            catch
            {
                // Any decoding or JSON failure is reported as an invalid-query-string error for
                // this key.
                throw new oDataRouteInvalidJsonInQueryStringException(key, decoded);
            }
        }

    }
}
