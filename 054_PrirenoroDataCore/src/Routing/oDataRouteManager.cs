using Prirenor.oData.Controllers;
using Prirenor.oData.Core.Exceptions;
using Prirenor.oData.Core.Metadata;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;


namespace Prirenor.oData.Core.Routing
{
    internal class oDataRouteManager
    {
        /// <summary>
        /// Only methods carrying oDataRouteAttribute become routes.
        /// </summary>
        System.Type _oDataRouteType = typeof(oDataRouteAttribute);
        private IEnumerable<oDataRoute> _routes;
        private QueryProcessor _queryProcessor;

        /* accessors */
        private oDataBaseController Controller { get; set; }
        private string Prefix => Controller.GetPrefix();
        private MetadataModel Model => Controller.GetModel();


        internal oDataRouteManager(oDataBaseController controller)
        {
            Controller = controller;
            _queryProcessor = new QueryProcessor(controller);
        }


        internal oDataRouteResponse ExecuteRoute(string url, JObject body, JObject queryString)
        {
            // empty url = service root query
            if (string.IsNullOrEmpty(url))
                return BuildRootResponse(url);


            //Dynamic controller => extract prefix from url as always is value/url
            if (this.Controller is oDataDynamicController && !url.Contains("/"))
            {
                return BuildRootResponse(url);
            }


            /* extract the routes of the controller */
            var routes = GetRoutes();

            /* reassemble uri (removing from request) for regex matching */
            /* create complete url (with service prefix for regex matching in routes) */
            string prefix;
            string resource;

            if (this.Controller is oDataDynamicController)
            {
                string oDataPrefix = Controller.GetPrefix(url);
                string[] urlTokens = url.Split('/');
                // The model segment is dropped from the resource. For example, "Sales/Orders(1)"
                // gives resource "Orders(1)" and match string "api/odata/Sales/Orders(1)".
                resource = String.Join("/", urlTokens, 1, urlTokens.Length - 1);
                 prefix = oDataPrefix +"/" + resource;
            }
            else
            {
                resource = url;
                prefix = Prefix + "/" + url;
            }
            
            

            /* match the routes with the complete url */
            foreach (var route in routes)
            {
                /* if there is a match, execute it */
                var response = route.ExecuteIfValid(url, prefix, body, queryString);

                if (response != null)
                {
                    // Query options mapped to route parameters are handed to the processor as
                    // already handled.
                    var managedQueryOptions = new SortedSet<string>(route.QueryOptionsMapping.Values);
                    _queryProcessor.Process(queryString, managedQueryOptions, response);
                    return response;
                }
            }

            /* if no targetness, we have got a problem */
            throw new oDataRouteNotFoundException(url);
        }
        
        internal oDataRoute GetRoute(string url)
        {
            var routes = GetRoutes();

            /* reassemble uri (removing from request) for regex matching */
            /* create complete url (with service prefix for regex matching in routes) */
            string prefix = Prefix + "/" + url;

            /* match the routes with the complete url */
            foreach (var route in routes)
            {
                if (route.Match(prefix) != null)
                {
                    return route;
                }
            }
            
            /* if no targetness, we have got a problem */
            throw new oDataRouteNotFoundException(url);
        }

        /* validates if the response contains valid fields/properties */
        private void ValidateResponse(string url, JToken result)
        {
            var actualUrl = url;
            MetadataModelElement target;

            if (this.Controller is oDataDynamicController)
            {
                String[] urlTokens = url.Split('/');
                // For dynamic controllers the model key is stripped from the path before the
                // target is looked up, while the full URL still selects the model.
                actualUrl = String.Join("/", urlTokens, 1, urlTokens.Length - 1);
            }
            target = Controller.GetModel(url).GetTarget(actualUrl);

            /* if whole container, must check individually */
            if (result is JArray)
                foreach (var item in (JArray)result)
                    MustBeOfTargetType(url, item, target);

            /* if it's a single item but it's not a function then must be an entity */
            else if (result is JObject)
            {
                // A function returning one object is checked against its return type, not against
                // the function element itself.
                if (target.Type == MetadataModelElementType.Function)
                    MustBeOfTargetType(url, result, Model.GetTargetByType(target.ReferenceType));
                else
                    MustBeOfTargetType(url, result, target);
            }

            /* account for simple types */
            else if (result is JValue)
            {
                /* and they must be returned from functions */
                if (target.Type == MetadataModelElementType.Function)
                    EnsureValueIsOfSimpleType(url, (JValue)result, target, target.ReferenceType);
            }
        }

        /* ensures the content of an item matches the model (ignore extra properties if model is open) */
        private void MustBeOfTargetType(string url, JToken item, MetadataModelElement target)
        {
            if (target.Type == MetadataModelElementType.Function)
                target = Model.GetTargetByType(target.ReferenceType);

            // Open types accept any property, so they are not checked.
            if (target.OpenType)
                return;

            foreach (JProperty j in item)
            {
                if (!target.ValidProperties.Contains(j.Name))
                    throw new oDataRouteContractViolationException(j.Name, url, target.Name);
            }
        }

        /* ensures a simple value is of the specified type */
        private void EnsureValueIsOfSimpleType(string url, JValue value, MetadataModelElement target, string targetType)
        {
            try
            {
                // Each case only tries a parse to check the value; type names not listed here are
                // accepted without a check.
                switch (targetType)
                {
                    /* booleans */
                    case "Edm.Boolean":
                        Convert.ToBoolean(value.Value.ToString());
                        break;

                    case "Edm.Byte":
                        Convert.ToByte(value.Value.ToString());
                        break;
                    case "Edm.DateTime":
                        Convert.ToDateTime(value.Value.ToString());
                        break;
                    case "Edm.Decimal":
                        Convert.ToDecimal(value.Value.ToString());
                        break;
                    case "Edm.Double":
                        Convert.ToDouble(value.Value.ToString());
                        break;
                    case "Edm.Guid":
                        Guid.Parse(value.Value.ToString());
                        break;
                    case "Edm.Int16":
                        Convert.ToInt16(value.Value.ToString());
                        break;
                    case "Edm.Int32":
                        Convert.ToInt32(value.Value.ToString());
                        break;
                    case "Edm.Int64":
                        Convert.ToInt64(value.Value.ToString());
                        break;
                    case "Edm.SByte":
                        Convert.ToSByte(value.Value.ToString());
                        break;
                    case "Edm.Single":
                        Convert.ToSingle(value.Value.ToString());
                        break;
                    case "Edm.Time":
                        Convert.ToDateTime(value.Value.ToString()); /* uses .NET framework time format */
                        break;
                }
            }
            catch
            {
                // Any parse failure becomes a contract violation that names the value and the
                // expected type.
                throw new oDataRouteContractViolationException(value.Value.ToString(), targetType, url, target.Name);
            }
        }

        /* get a list of routable methods */
        private IEnumerable<oDataRoute> GetRoutes()
        {
            /* use already cached routes? */
            if (_routes != null)
                return _routes;

            /* reflect the controller to extract the methods */
            var query = from m in Controller.GetType().GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                        let attributes = m.GetCustomAttributes(_oDataRouteType, true)
                        where attributes != null && attributes.Length > 0
                        select new oDataRoute { Controller = this.Controller, Method = m, Prefix = GetPrefixFromType(m.DeclaringType), Route = GetRouteFromMethod(m) };

            /* return the selection */
            _routes = query.ToList();
            return _routes;
        }

        /* build the root element response */
        private oDataRouteResponse BuildRootResponse(string url)
        {
            var properties = Controller.GetModel(url).GetRoot().Properties;
            return new oDataRouteResponse()
            {
                Value = new JArray(new[]
                {
                    properties.Where(j => IsEntityType(j) || IsCollection(j) || IsFunction(j)).Select(j => JObject.FromObject(new {name = j.Name, kind = GetKindFromType(j), url = j.Name}))
                })
            };
        }


        private static string GetKindFromType(JProperty j)
        {
            var type = j.Value.Value<string>("type");
            // The mapping is: collection to EntitySet, function to FunctionImport, entity to
            // Singleton. Any other type throws.
            var value = type == "collection" ? "EntitySet"
                                : type == "function" ? "FunctionImport"
                                : type == "entity" ? "Singleton"
                                : null;

            if (value == null)
                throw new oDataMetadataBuilderException("Invalid type for element: " + type);

            return value;
        }
        private static bool IsFunction(JProperty j)
        {
            return j.Value.Value<string>("type").Equals("function");
        }
        private static bool IsCollection(JProperty j)
        {
            return j.Value.Value<string>("type").Equals("collection");
        }
        private static bool IsEntityType(JProperty j)
        {
            return j.Value.Value<string>("type").Equals("entity");
        }

        /* returns the route prefix from a given type */
        private string GetPrefixFromType(Type type)
        {
            var routePrefixs = typeof(System.Web.Http.RoutePrefixAttribute);
            var attributes = type.GetCustomAttributes(routePrefixs, true);

            // The first RoutePrefix found is used; the result is null when the type has none.
            if (attributes != null && attributes.Length > 0)
                return ((System.Web.Http.RoutePrefixAttribute)attributes[0]).Prefix;
            else
                return null;
        }

        /* returns the route in a given method */
        private string GetRouteFromMethod(MethodInfo method)
        {
            var routeType = typeof(oDataRouteAttribute);
            var attributes = method.GetCustomAttributes(routeType, true);

            if (attributes != null && attributes.Length > 0)
                return ((oDataRouteAttribute)attributes[0]).Path;
            else
                return null;
        }

    }
}
