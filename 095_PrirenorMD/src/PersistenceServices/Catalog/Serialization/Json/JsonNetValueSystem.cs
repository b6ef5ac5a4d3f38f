/*
 * Adapts Newtonsoft JSON.NET tokens to the JsonPath library's IJsonPathValueSystem, so JSONPath
 * expressions can walk a JObject tree. ReferenceParser installs it in each JsonPathContext before
 * selecting nodes. Objects are navigated by property name and arrays by a member string parsed as
 * an integer index.
 */
using System;
using System.Linq;
using JsonPath;
using Newtonsoft.Json.Linq;

namespace Prirenor.MD.PersistenceServices.Catalog.Serialization.Json
{
    /// <summary>
    /// Internal component to resolve the value to evaluate a condition
    /// </summary>
    public sealed class JsonNetValueSystem : IJsonPathValueSystem
    {
        ///<see cref="IJsonPathValueSystem"/>
        public bool HasMember(object value, string member)
        {
            var jobject = value as JObject;
            if (jobject != null)
            {
                return jobject.Properties().Any(property => property.Name == member);
            }

            var jarray = value as JArray;
            if (jarray != null)
            {
                // A member that is not a number parses to -1 and so reports false; for example "2"
                // on a three-element array is true, "3" is false.
                var index = this.ParseInt(member, -1);
                return index >= 0 && index < jarray.Count;
            }

            return false;
        }

        ///<see cref="IJsonPathValueSystem"/>
        public object GetMemberValue(object value, string member)
        {
            var jobject = value as JObject;
            if (jobject != null)
            {
                return jobject[member];
            }

            var jarray = value as JArray;
            if (jarray != null)
            {
                var index = this.ParseInt(member, -1);
                // Unlike HasMember, no range check is made here before indexing the array.
                return jarray[index];
            }

            return null;
        }

        ///<see cref="IJsonPathValueSystem"/>
        public System.Collections.IEnumerable GetMembers(object value)
        {
            // The value is expected to be a JObject; the as-cast gives null for any other type.
            return (value as JObject).Properties().Select(property => property.Name);
        }

        ///<see cref="IJsonPathValueSystem"/>
        public bool IsObject(object value)
        {
            return value is JObject;
        }

        ///<see cref="IJsonPathValueSystem"/>
        public bool IsArray(object value)
        {
            return value is JArray;
        }

        ///<see cref="IJsonPathValueSystem"/>
        public bool IsPrimitive(object value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            // Anything that is neither an object nor an array, such as a JValue, counts as
            // primitive.
            return !(value is JObject) && !(value is JArray);
        }

        /// <summary>
        /// Returns the parsed integer, or defaultValue when parsing fails; for example "5" gives 5
        /// and "name" gives the default.
        /// </summary>
        private int ParseInt(string s, int defaultValue)
        {
            int result;
            if (!int.TryParse(s, out result))
            {
                result = defaultValue;
            }
            return result;
        }
    }
}
