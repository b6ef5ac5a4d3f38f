/*
 * Wraps a parsed fastJSON object dictionary and reads typed values from it. Scalar properties are
 * converted from their invariant string form by the target type's TypeConverter. Dictionaries and
 * lists go through Convert.ChangeType, which returns the same instance when the type matches.
 * GetObjectProperty and GetArrayObjectProperty then wrap those shared dictionaries in new
 * FastJsonObject instances.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
namespace Prirenor.Metadata.Adapter.Process.Common.fastJson
{
    class FastJsonObject : IJsonObject
    {
        private readonly Dictionary<string, object> _objectProperties;
        public FastJsonObject(Dictionary<string, object> objectProperties)
        {
            if (objectProperties == null)
            {
                throw new ArgumentNullException();
            }
            _objectProperties = objectProperties;
        }


        public T GetPropertyValue<T>(string propertyName)
        {
            // A missing key gives default(T): null for reference types, and 0 or false for value
            // types, so a missing number looks the same as zero.
            if (!_objectProperties.ContainsKey(propertyName))
            {
                return default(T);
            }
            // A present key whose value is null makes ConvertValueTypes throw
            // NullReferenceException at value.GetType().
            return (T)ConvertValueTypes(_objectProperties[propertyName], typeof(T));
        }

        public IJsonObject GetObjectProperty(string propertyName)
        {
            // A missing property gives null; a present value that is not an object makes the
            // conversion throw.
            var subObject = this.GetPropertyValue<Dictionary<string, object>>(propertyName);

            if (subObject == null)
            {
                return null;
            }
            return new FastJsonObject(subObject);
        }

        public List<IJsonObject> GetArrayObjectProperty(string propertyName)
        {
            var arrayObjectProperties = new List<IJsonObject>();
            var subObject = this.GetPropertyValue<List<object>>(propertyName);

            if (subObject == null)
            {
                return null;
            }

            // Each element must be a JSON object, or the cast throws InvalidCastException. An
            // empty array gives an empty list, while a missing property gives null.
            subObject.ForEach(pa => arrayObjectProperties.Add(new FastJsonObject((Dictionary<string, object>)pa)));

            return arrayObjectProperties;
        }

        private object ConvertValueTypes(object value, Type type)
        {
            TypeConverter typeConverter = TypeDescriptor.GetConverter(type);
            // Generic values are the dictionaries and lists that fastJSON builds; ChangeType
            // returns them unchanged when T matches and throws InvalidCastException otherwise.
            // Scalars take the string route: a parsed number 3 becomes "3" and then int 3, and the
            // string "true" becomes bool true.
            if (value.GetType().IsGenericType)
            {
                return Convert.ChangeType(value, type);
            }

            return typeConverter.ConvertFromInvariantString(null, Convert.ToString(value, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Clears the wrapped dictionary, which is the same instance held by the parent object it
        /// was read from.
        /// </summary>
        public void Dispose()
        {
            _objectProperties.Clear();
        }
    }
}
