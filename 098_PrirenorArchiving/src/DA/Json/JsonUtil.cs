/*
 * Runs JSONPath expressions over Json.NET objects with the JsonPath library and a Json.NET value
 * system, and adds helpers that filter the matches. SelectToken and SelectTokens return the raw
 * matched values. SelectTokensArrayContaints searches each match, or each element of a matched
 * array, and collects the objects that carry a property with a given name and string value.
 * SelectTokensArray returns the property of a given name found among the matches. Name and value
 * comparisons ignore case.
 */
using JsonPath;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.MD.PersistenceServices.Catalog.Serialization.Json;

namespace Prirenor.Archiving.DA.Json
{
    public static class JsonUtil
    {
        private static JsonPathContext GetContext()
        {
            var system = new JsonNetValueSystem();
            // A new context is built for every query; none is shared between calls.
            return new JsonPathContext() { ValueSystem = system };
        }

        public static Object SelectToken(JObject jsonCase, string keyToken)
        {
            // Returns null when nothing matches.
            return SelectTokens(jsonCase, keyToken).FirstOrDefault();
        }

        public static List<Object> SelectTokens(JObject jsonCase, string expression)
        {
            var context = GetContext();
            //create a copy from JObject, JsonPath lib has a bug
            var json = JObject.Parse(jsonCase.ToString());
            // Each node's Value is returned as an object; callers cast it to JToken.
            return context.SelectNodes(json, expression).Select(x => x.Value).ToList();
        }

        public static List<Object> SelectTokensArrayContaints(JObject jsonCase, string expression, string propertyName, string valueFilter)
        {
            var context = GetContext();
            // This queries the caller's JObject itself, not a copy.
            var tokensFound = context.SelectNodes(jsonCase, expression).Select(x => x.Value).ToList();
            var tokens = new List<Object>();

            if (tokensFound != null && tokensFound.Count > 0)
            {
                foreach (JToken token in tokensFound)
                {
                    // A matched array is searched element by element; any other token is searched
                    // as it is.
                    var ja = token as JArray;
                    if (ja != null)
                    {
                        foreach (JToken item in ja.Children())
                        {
                            SearchInObject(propertyName, valueFilter, item, tokens);
                        }
                    }
                    else
                    {
                        SearchInObject(propertyName, valueFilter, token, tokens);
                    }
                }
            }

            return tokens;
        }

        public static JContainer SelectTokensArray(JObject jsonCase, string expression, string propertyName)
        {
            var context = GetContext();
            var tokensFound = context.SelectNodes(jsonCase, expression);

            JContainer container = null;
            if (tokensFound != null && tokensFound.Length > 0)
            {
                foreach (object token in tokensFound.Select(x => x.Value))
                {
                    var ja = token as JArray;
                    if (ja != null)
                    {
                        // Every array element must be a JObject or the foreach cast throws; a
                        // later element's match overwrites an earlier one.
                        foreach (JObject item in ja.Children())
                        {
                            var found = SearchProperty(propertyName, item);
                            if (found != null)
                            {
                                container = found;
                            }
                        }
                    }
                    else
                    {
                        var jo = token as JObject;
                        // For a non-array match the result replaces container even when it is
                        // null, so a later token without the property clears an earlier find.
                        container = SearchProperty(propertyName, jo);
                    }                  
                }
            }
            return container;
        }

        public static List<Object> GetWorkitemsTokens(JObject json)
        {
            var lista = new List<Object>();
            // The object must have a Workitems property; each of its children is returned
            // unchanged.
            var workitems = json["Workitems"];
            foreach (var workitem in workitems.Children())
            {
                lista.Add(workitem);
            }

            return lista;
        }

        private static JContainer SearchProperty(string propertyName, JObject token)
        {
            JProperty propertyInfo = null;
            foreach (JToken child in token.Children())
            {
                var property = child as JProperty;
                if (property != null)
                {
                    // The loop keeps going after a match, so the last matching property wins.
                    if (property.Name.Equals(propertyName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        propertyInfo = property;
                    }
                }
            }
            return propertyInfo;
        }

        private static void SearchInObject(string propertyName, string valueFilter, JToken value,
            List<object> result)
        {
            if (value is JValue)
            {
                // When the match is itself a value, such as a path ending in .Id, its parent
                // property is tested and the object holding that property is collected.
                if (PropertyIsValid(propertyName, valueFilter, value.Parent))
                {
                    result.Add(value.Parent.Parent);
                }
            }
            else
            {
                // Only direct child properties are tested; nested objects are not searched.
                foreach (JToken child in value.Children())
                {
                    if (PropertyIsValid(propertyName, valueFilter, child))
                    {
                        result.Add(value);
                    }
                }
            }
        }

        private static bool PropertyIsValid(string propertyName, string valueFilter, JToken child)
        {
            JProperty property = child as JProperty;
            if (property != null)
            {
                // The value is compared through ToString, so the number 1 and the string "1" both
                // match a filter of "1".
                if (
                    property.Name.Equals(propertyName, StringComparison.InvariantCultureIgnoreCase)
                    && property.Value != null
                    && property.Value.ToString().Equals(valueFilter, StringComparison.InvariantCultureIgnoreCase)
                    )
                {
                    return true;
                }
            }
            return false;
        }
    }
    
}
