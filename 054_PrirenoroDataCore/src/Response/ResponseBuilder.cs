/*
 * Turns a route's raw JSON result into an OData-shaped response body. The constructor fixes
 * _fullPrefix, the service root taken from the request URI. WrapResult then picks a shape from the
 * URL and data type: a scalar or the service root is wrapped under "value", an object gets
 * @odata.id and @odata.context, and an array gets ids, counts, a next link and a context. The
 * Build helpers compose these URLs from _fullPrefix, and for an oDataDynamicController they drop
 * the URL's first segment.
 */
using Prirenor.oData.Controllers;
using Prirenor.oData.Core.Exceptions;
using Prirenor.oData.Core.Metadata;
using Prirenor.oData.Core.Routing;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace Prirenor.oData.Core.Response
{
    internal class ResponseBuilder
    {
        private oDataBaseController _controller;
        private string _fullPrefix;

        #region Regular Expressions

        private static Regex REGEX_CONTEXT_ID_REPLACEMENT = new Regex(@"\([\w-'"",]*\)");

        #endregion

        #region Constants

        private static string ENTITY_METADATA_CONTEXT_SUFFIX = "$entity";

        #endregion

        #region Properties

        private MetadataModel Model
        {
            get { return _controller.GetModel(null); }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// _fullPrefix is the absolute request URI cut just after the first occurrence of the
        /// controller's prefix for url. Every link built later starts with it.
        /// </summary>
        internal ResponseBuilder(oDataBaseController controller, string url)
        {
            _controller = controller;
            int baseEndpointUrlCursor = controller.Request.RequestUri.AbsoluteUri.IndexOf(_controller.GetPrefix(url)) 
                                       + _controller.GetPrefix(url).Length;
            _fullPrefix = controller.Request.RequestUri.AbsoluteUri.Substring(0, baseEndpointUrlCursor);
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// Drops everything up to and including the first '/': "Src/Customers(1)" gives
        /// "Customers(1)", and a URL without '/' gives an empty string.
        /// </summary>
        private string RemoveFirstSegment(string url)
        {
            var segments = url.Split('/');
            return string.Join("/", segments, 1, segments.Length - 1);
        }

        /// <summary>
        /// When response.Value is a JObject, it becomes the returned result itself, so
        /// ModifyEntity's annotations land in the body. The checks run in order: an empty url or a
        /// single-segment dynamic url wraps the data under "value", then arrays, then objects. Any
        /// other token is wrapped the same way as in the first case.
        /// </summary>
        internal JToken WrapResult(string url, JObject querystring, oDataRouteResponse response)
        {
            var data = response.Value;
            JObject result = data is JObject ? (JObject)data : new JObject();
            MetadataModelElement target = null;
            // For dynamic controllers the target is looked up without the URL's first segment,
            // while the model is still chosen from the full url.
            if (_controller is oDataDynamicController)
            {
                target = _controller.GetModel(url).GetTarget(RemoveFirstSegment(url));
            }
            else
            {
                target = _controller.GetModel(url).GetTarget(url);
            }

            if (string.IsNullOrEmpty(url) || ((_controller is oDataDynamicController) && !url.Contains("/")))
            {
                ModifySingleValue(url, data, result, target);
                return result;
            }

            if (data is JArray)
            {
                ModifyCollection(url, querystring, target, result, response);
                return result;
            }

            if (data is JObject)
            {
                ModifyEntity(url, target, (JObject)data);
                return result;
            }

            ModifySingleValue(url, data, result, target);
            return result;
        }

        #endregion

        #region Private methods

        private void ModifySingleValue(string url, JToken data, JObject result, MetadataModelElement target)
        {
            result["value"] = data;
            result.AddFirst(new JProperty("@odata.context", BuildDataContext(url, target)));
        }

        private void ModifyEntity(string url, MetadataModelElement target, JObject data)
        {
            if (target.Type == MetadataModelElementType.Function)
            {
                if (target.FunctionResultEntityPath == null)
                    return;
                string keyField = target.FunctionKeyField();
                if (keyField == null)
                    throw new oDataMetadataEntityWithoutKeyException(target.ReferenceType);
                string keyValue = data[keyField].ToString();

                if (target.FunctionResultEntityPath != null)
                {
                    data.AddFirst(new JProperty("@odata.id", BuildODataId(target, url, keyValue)));
                    data.AddFirst(new JProperty("@odata.context", BuildODataContextForFunctionResult(target, url, keyValue)));
                    return;
                }
            }
            else
            {
                //Single entity
                data.AddFirst(new JProperty("@odata.id", BuildFullUrl(url)));
                data.AddFirst(new JProperty("@odata.context", BuildDataContext(url, target)));
            }
        }
        
        private void ModifyCollection(string url, JObject querystring, MetadataModelElement target,
                                      JObject collection, oDataRouteResponse response)
        {
            var data = (JArray)response.Value;

            string keyField = target.KeyField;
            if (target.Type == MetadataModelElementType.Function)
            {
                keyField = target.FunctionKeyField();
            }

            collection["value"] = data;

            if (keyField == null)
                throw new oDataMetadataEntityWithoutKeyException(target.ReferenceType);

            // Reversing before each AddFirst keeps the extra properties in their original order at
            // the top, each named with a leading "@".
            if (response.ExtraProperties != null)
                foreach (var property in response.ExtraProperties.Reverse())
                    collection.AddFirst(new JProperty("@" + property.Key, property.Value));

            foreach (JObject current in data)
            {
                // Items without a key value, and results of a function without a result entity
                // path, get no @odata.id. Non-object items make the foreach cast throw.
                if (current[keyField] != null && (target.Type != MetadataModelElementType.Function || target.FunctionResultEntityPath != null))
                {
                    var id = current[keyField].ToString();
                    current.AddFirst(new JProperty("@odata.id", BuildODataId(target, url, id)));
                }
            }
            
            // Validate @odata.count if apply
            if (querystring.Count > 0 && querystring["$count"] != null && (querystring["$count"]).ToString() == "true")
            {
                // This is the size of the returned array, not response.Count, so with $top=10 it
                // is at most 10.
                collection.AddFirst(new JProperty("@odata.count", data.Count));
            }

            // Validate @odata.nextLink
            var totalCount = response.Count;
            if (querystring.Count > 0)
            {
                if (querystring["$top"] != null)
                {
                    var topValue = querystring.Value<int>("$top");
                    var skipValue = querystring.Value<int>("$skip");
                    // Example: $top=10, $skip=20 and a total of 50 give 30 < 50, so a next link is
                    // added. A total of 30 adds none.
                    if (topValue + skipValue < totalCount)
                    {
                        collection.Add(new JProperty("@odata.nextLink", BuildNextLink(url, querystring)));
                    }
                }

                // Validate @odata.totalCount
                if (MustBuildTotalCount(querystring) && totalCount > 0)
                {
                    // Added only when $top, $skip, $search or $filter is present and the total is
                    // positive, so a count left at -1 or 0 adds nothing.
                    collection.AddFirst(new JProperty("@odata.totalCount", totalCount));
                }
            }
            // Added last with AddFirst, so @odata.context comes before every other annotation.
            collection.AddFirst(new JProperty("@odata.context", BuildDataContext(url, target, true)));
        }  


        /// <summary>
        /// An empty url gives the bare metadata URL. For a dynamic url, "Src/Customers(1)" gives
        /// "$metadata#Customers(1)" and "Src" alone gives "$metadata". A function with return type
        /// Other uses its OData reference type. Other functions with a result path use that path,
        /// plus "$entity" when the result is not a collection. Everything else appends url
        /// unchanged.
        /// </summary>
        private string BuildDataContext(string url, MetadataModelElement target, bool isCollection = false)
        {
            if (String.IsNullOrEmpty(url))
            {
                return _fullPrefix + "/$metadata";
            }

            if (_controller is oDataDynamicController)
            {
                // The first segment is the part before the first '/' or '('. Only the leading
                // occurrence is removed.
                string firstSegment = url.Split(new char[] { '/', '(' })[0];
                string target2 = url.Substring(firstSegment.Length);
                if (target2.StartsWith("/"))
                {
                    target2 = target2.Substring(1, target2.Length - 1);
                }
                if (!String.IsNullOrEmpty(target2))
                {
                    target2 = _fullPrefix + "/$metadata#" + target2;
                }
                else
                {
                    target2 = _fullPrefix + "/$metadata";
                }                
                return target2;
            }

            if (target.Type == MetadataModelElementType.Function)
            {
                if (target.FunctionReturnType == MetadataModelFunctionReturnType.Other)
                {
                    string odataReferenceType = target.GetODataReferenceType();
                    return _fullPrefix + "/$metadata#" + odataReferenceType;
                }

                string finalUrl = BuildUrlForFunctionResult(target, url);
                string suffix = isCollection ? String.Empty : ENTITY_METADATA_CONTEXT_SUFFIX;

                if (finalUrl != null)
                {
                    return _fullPrefix + "/$metadata#" + finalUrl + suffix;
                }
            }
            url = _fullPrefix + "/$metadata#" + url;

            return url;
        }
        
        /// <summary>
        /// Writes the next $skip back into querystring, so the caller's object changes too. With
        /// $top=10 and $skip=20, the link is the full url followed by "?$top=10&amp;$skip=30", with
        /// properties in their existing order. A missing $skip counts as 0 and is appended last.
        /// </summary>
        private string BuildNextLink(string url, JObject querystring)
        {
            var top = Convert.ToInt32(querystring["$top"]);
            var skip = querystring["$skip"] != null ? Convert.ToInt32(querystring["$skip"]) : 0;

            // calculate new skip value (top + previous skip)
            querystring["$skip"] = (top + skip);

            return (BuildFullUrl(url) + "?" +
                   querystring.Properties()
                              .Select(p => p.Name + "=" + p.Value.ToString())
                              .Aggregate((a, b) => a + "&" + b));
        }

        private string BuildODataId(MetadataModelElement target, string url, string id)
        {
            if (target.Type == MetadataModelElementType.Function)
            {
                var partialFinalUrl = target.FunctionResultEntityPath;
                return BuildODataIdForFunctionResult(target, url, id);
            }
            return BuildFullUrl(url) + "(" + id + ")";
        }

        private string BuildODataIdForFunctionResult(MetadataModelElement target, string url, string id)
        {
            var finalUrl = BuildUrlForFunctionResult(target, url);
            return _fullPrefix + "/" + finalUrl + "(" + id + ")";
        }
        
        private string BuildODataContextForFunctionResult(MetadataModelElement target, string url, string id)
        {
            var finalUrl = BuildUrlForFunctionResult(target, url);
            return _fullPrefix + "/$metadata#" + finalUrl + "/" + ENTITY_METADATA_CONTEXT_SUFFIX;
        }

        /// <summary>
        /// Resolves the result entity path against the function url. "./Items" with
        /// "Customers(1)/GetTop()" gives "Customers(1)/Items". "../Items" with "A/B(1)/F()" gives
        /// "A/Items", and with "B(1)/F()" gives "Items" once the leading '/' is removed. Other
        /// paths are returned unchanged, and a null path gives null.
        /// </summary>
        private string BuildUrlForFunctionResult(MetadataModelElement target, string url)
        {
            string partialFinalUrl = target.FunctionResultEntityPath;
            if (partialFinalUrl == null)
                return null;
            if (partialFinalUrl.StartsWith(@"./"))
            {
                partialFinalUrl = partialFinalUrl.Substring(1);
                partialFinalUrl = url.Substring(0, url.LastIndexOf(@"/")) + partialFinalUrl;
            }
            else if (partialFinalUrl.StartsWith(@"../"))
            {
                partialFinalUrl = partialFinalUrl.Substring(2);
                string urlWithParent = url.Substring(0, url.LastIndexOf(@"/"));
                if (urlWithParent.Contains(@"/"))
                {
                    partialFinalUrl = urlWithParent.Substring(0, urlWithParent.LastIndexOf(@"/")) + partialFinalUrl;
                }

                if (partialFinalUrl.StartsWith(@"/"))
                {
                    partialFinalUrl = partialFinalUrl.Substring(1);
                }
            }
            return partialFinalUrl;
        }

        /// <summary>
        /// For dynamic controllers the first segment is dropped: "Src/Customers" gives _fullPrefix
        /// + "/Customers", and a url with no '/' gives _fullPrefix alone. Otherwise a '/' joins
        /// _fullPrefix and url.
        /// </summary>
        private string BuildFullUrl(string url)
        {
            string target = "";
            if (_controller is oDataDynamicController)
            {
                int idx = url.IndexOf("/");
                if (idx > 0)
                {
                    target = url.Substring(idx);
                }
                return _fullPrefix + target;
            }
            return _fullPrefix + @"/" + url;
        }
        
        private bool MustBuildTotalCount(JObject querystring)
        {
            return querystring["$top"] != null || querystring["$skip"] != null
                                                    || querystring["$search"] != null || querystring["$filter"] != null;
        }
        #endregion
    }
}
