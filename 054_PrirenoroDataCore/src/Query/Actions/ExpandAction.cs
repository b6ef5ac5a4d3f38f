/*
 * Fills one navigation property on each item by issuing a nested GET through the same controller.
 * Perform resolves the target from the original URL, turns the raw option into a property name and
 * a query string, and picks the key field. It then projects the items lazily. For every item
 * carrying that key, BuildExpandUrl forms the related URL, InvokeExpandService rewrites
 * Controller.Request and calls GetData, and the response's "value" is stored under the property
 * name. Because the request object is overwritten for each item, values that read it are taken
 * before enumeration.
 */
using Prirenor.oData.Controllers;
using Prirenor.oData.Core.Metadata;
using Prirenor.oData.Core.Routing;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;

namespace Prirenor.oData.Core.Query.Actions
{
    class ExpandAction : Action
    {        
        /// <summary>
        /// The $expand executes the task and returns the expand values for each item
        /// </summary>
        /// <remarks>
        /// This action could interfering in the original query, changing the amount of respective to the one from the whole query.
        /// This should be improved in the future, changing the order of the executing actions.
        /// </remarks>
        protected override IEnumerable<JToken> Perform(oDataRouteResponse original, IEnumerable<JToken> source)
        {
            if (Parameters == null)
                return source;

            string parameters = Parameters.ToString();            
            var target = Model.GetTarget(original.Url);
            if (target == null)
                return source;

            // Validate right parameter (maybe not neccesary)
            parameters = RemoveParenthesisFromParameters(parameters);
            if (String.IsNullOrEmpty(parameters))
                return source;
            
            string key = target.KeyField;
            if (target.Type == MetadataModelElementType.Function)
            {
                key = target.FunctionKeyField();
            }                

            if (String.IsNullOrEmpty(key))
                return source;
            
            // GetPrefix reads Controller.Request.RequestUri, which InvokeExpandService overwrites,
            // so it is computed here, before any item is enumerated.
            string prefix = GetPrefix(original.Url);
            // Splits at the first '?': "Orders?$top=2" leaves parameters as "Orders" and returns
            // "$top=2". Without a '?' it returns null and leaves parameters as they are.
            var queryString = BuildQueryString(ref parameters);

            // The projection is lazy and changes each item in place. The nested requests run only
            // when the result is enumerated, once per item that has a key value.
            return source.Select(o =>
            {
                if (o[key] == null)
                    return o;

                var id = o[key];               
                var serviceUrl = BuildExpandUrl(target, original.Url, parameters, id.ToString());
                var data = InvokeExpandService(prefix, serviceUrl, queryString);
                o[parameters] = data["value"];
                return o;
            });
        }


        /// <summary>
        /// Entity set: url "Customers", id 5 and parameters "Orders" give "Customers(5)/Orders",
        /// while a url already ending in ")" only gets "/Orders". Function: the last segment is
        /// replaced by the result path with its dots removed, so "A/F()" with "./Items" gives
        /// "A/Items(5)/Orders".
        /// </summary>
        private static string BuildExpandUrl(MetadataModelElement target, string url, string parameters, string id)
        {
            if (target.Type == MetadataModelElementType.Function)
            {                
                int lastSlashIdx = url.LastIndexOf('/');                
                return url.Substring(0, lastSlashIdx) + target.FunctionResultEntityPath.Replace(".", "") + "(" + id + ")/" + parameters;                
            }

            return url + (url.EndsWith(")") ? "/" : "(" + id + ")/") + parameters;
        }

        private JToken InvokeExpandService(string prefix, string serviceUrl, string queryString)
        {
            var uri = string.IsNullOrEmpty(queryString) ? new Uri(prefix + serviceUrl) : new Uri(prefix + serviceUrl + "?" + queryString);
            Controller.Request.RequestUri = uri;
            Controller.Request.Content = new StringContent("");
            Controller.Request.Method = HttpMethod.Get;
            // HttpContext.Current is captured here and set again inside the Task.Run delegate,
            // which can run on a thread-pool thread that lacks it.
            var context = System.Web.HttpContext.Current;
            var response = System.Threading.Tasks.Task.Run(() =>
            {
                // https://github.com/aspnet/HttpAbstractions/issues/157
                System.Web.HttpContext.Current = context;
                return Controller.GetData(serviceUrl, null, queryString);
            }).GetAwaiter().GetResult();
            return System.Threading.Tasks.Task.Run(() => response.Content.ReadAsAsync<JToken>()).GetAwaiter().GetResult();            
        }

        private static string BuildQueryString(ref string parameters)
        {
            string queryString = null;
            int queryIdx = parameters.IndexOf('?');
            if (queryIdx != -1)
            {
                queryString = parameters.Substring(queryIdx + 1);
                parameters = parameters.Substring(0, queryIdx);                
            }

            return queryString;
        }

        private static string RemoveParenthesisFromParameters(string parameters)
        {
            int indexOpen = parameters.IndexOf('(');
            int indexClosed = parameters.LastIndexOf(')');
            if (indexOpen != -1 && indexClosed != -1)
            {
                parameters = parameters.ReplaceAt(indexOpen, '?');               
                parameters = parameters.Remove(indexClosed, 1);
            }

            return parameters;
        }

        private string GetPrefix(string url)
        {
            int urlEndpoint = Controller.Request.RequestUri.AbsoluteUri.IndexOf(url);
            return Controller.Request.RequestUri.AbsoluteUri.Substring(0, urlEndpoint);
        }
    }
}
