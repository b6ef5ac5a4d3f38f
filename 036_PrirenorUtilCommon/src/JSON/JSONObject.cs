/*
 * Holds a JSON object as a dictionary of values plus a list of keys in first-insertion order, and
 * writes it back as compact JSON text. The string constructor hands parsing to JSONParser and
 * adopts the parsed object's two collections. put, remove and the constructors keep the dictionary
 * and the key list in step; length and serialization read the list, and lookups read the
 * dictionary. The typed getters all go through get, so a missing key always throws JSONException
 * before any conversion. Serialization appends into one StringBuilder that is passed down through
 * nested objects and arrays.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Prirenor.UtilCommon.JSON
{
    /// <summary>
    /// A JSON object: name/value pairs kept in the order they were first put. Values are strings,
    /// numbers, booleans, null, JSONObject or JSONArray.
    /// </summary>
    [System.Serializable()]
    public sealed class JSONObject
    {
        /// <summary>
        /// Key to value; the key list below fixes the output order.
        /// </summary>
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();
        /// <summary>
        /// Each key appears here exactly once and only while it is in the dictionary.
        /// </summary>
        private readonly List<string> order = new List<string>();

        #region Constructors

        public JSONObject() { }

        /// <summary>
        /// Parses the text; it must hold a JSON object.
        /// </summary>
        public JSONObject(string objectString)
        {
            // Any parse result that is not an object, such as a top-level array, fails the cast
            // and is rejected below.
            JSONObject o = JSONParser.ParseJSON(objectString) as JSONObject;
            if (o == null)
            {
                throw new JSONException("A JSONObject text must begin with '{'.");
            }
            // The fields are readonly but may still be assigned in a constructor; the parsed
            // object's collections are taken over rather than copied.
            this.values = o.values;
            this.order = o.order;
        }

        #endregion

        #region Public Methods

        public int length()
        {
            return this.order.Count;
        }

        public bool has(string key)
        {
            return key != null && this.values.ContainsKey(key);
        }

        /// <summary>
        /// Sets the value of the key (a new key goes last) and returns this object.
        /// </summary>
        public JSONObject put(string key, object value)
        {
            if (key == null)
            {
                throw new JSONException("Null key.");
            }
            // Overwriting an existing key keeps its original position: put "a", "b", then "a"
            // again serializes as {"a":…,"b":…}.
            if (!this.values.ContainsKey(key))
            {
                this.order.Add(key);
            }
            this.values[key] = value;
            return this;
        }

        public JSONObject putNull(string key)
        {
            return this.put(key, null);
        }

        /// <summary>
        /// Throws JSONException when the key is not present.
        /// </summary>
        public object get(string key)
        {
            object value;
            // A null key takes the same path as an absent key; quote(null) then shows it as "".
            if (key == null || !this.values.TryGetValue(key, out value))
            {
                throw new JSONException("JSONObject[" + quote(key) + "] not found.");
            }
            return value;
        }

        /// <summary>The value of the key (as get: throws JSONException when the key is not present).</summary>
        public object this[string key] => this.get(key);

        /// <summary>Whether the key holds a JSONObject (throws JSONException when the key is not present, as get).</summary>
        public bool isJSONObject(string key) => this.get(key) is JSONObject;

        /// <summary>
        /// A string value as it is; any other value as its JSON text; null stays null.
        /// </summary>
        public string getString(string key)
        {
            object value = this.get(key);
            if (value == null || value is string)
            {
                // A stored null returns null here instead of throwing.
                return (string)value;
            }
            if (value is bool)
            {
                // bool.ToString gives "True", so it is lowercased to match JSON text.
                return value.ToString().ToLower();
            }
            // Numbers use invariant culture, so 1.5 gives "1.5"; a nested JSONObject gives its
            // JSON text through ToString.
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public int getInt(string key)
        {
            object value = this.get(key);
            try
            {
                // Convert accepts numeric strings such as "42", returns 0 for a null value, and
                // rounds doubles to even, so 2.5 gives 2; overflow and bad formats land in the
                // catch.
                return Convert.ToInt32(value, CultureInfo.InvariantCulture);
            }
            catch (Exception e)
            {
                throw new JSONException("JSONObject[" + quote(key) + "] is not a number.", e);
            }
        }

        public long getLong(string key)
        {
            object value = this.get(key);
            try
            {
                return Convert.ToInt64(value, CultureInfo.InvariantCulture);
            }
            catch (Exception e)
            {
                throw new JSONException("JSONObject[" + quote(key) + "] is not a number.", e);
            }
        }

        public bool getBoolean(string key)
        {
            object value = this.get(key);
            if (value is bool)
            {
                return (bool)value;
            }
            // Both "true" and "TRUE" are accepted; a null or non-string value fails both
            // comparisons and throws.
            string s = value as string;
            if (string.Equals(s, "true", StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            if (string.Equals(s, "false", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }
            throw new JSONException("JSONObject[" + quote(key) + "] is not a Boolean.");
        }

        public JSONObject getJSONObject(string key)
        {
            JSONObject value = this.get(key) as JSONObject;
            if (value == null)
            {
                throw new JSONException("JSONObject[" + quote(key) + "] is not a JSONObject.");
            }
            return value;
        }

        public JSONArray getJSONArray(string key)
        {
            JSONArray value = this.get(key) as JSONArray;
            if (value == null)
            {
                throw new JSONException("JSONObject[" + quote(key) + "] is not a JSONArray.");
            }
            return value;
        }

        /// <summary>
        /// A copy of the keys, so the object may be changed while they are enumerated.
        /// </summary>
        public ICollection<string> keys()
        {
            // Returning the internal list would let a remove during enumeration throw
            // InvalidOperationException.
            return new List<string>(this.order);
        }

        /// <summary>
        /// The keys as a JSONArray (empty when the object has none).
        /// </summary>
        public JSONArray names()
        {
            JSONArray result = new JSONArray();
            foreach (string key in this.order)
            {
                result.Add(key);
            }
            return result;
        }

        /// <summary>
        /// Removes the key and returns its value, or null when it was not present.
        /// </summary>
        public object remove(string key)
        {
            object value;
            if (key == null || !this.values.TryGetValue(key, out value))
            {
                return null;
            }
            // List.Remove is a linear search, so removal costs grow with the key count.
            this.values.Remove(key);
            this.order.Remove(key);
            return value;
        }

        /// <summary>
        /// The string in double quotes, with quotes, backslashes and control characters escaped.
        /// </summary>
        public static string quote(string s)
        {
            StringBuilder result = new StringBuilder();
            // Shares the escaping used during serialization, so key names in error messages look
            // exactly as they would in output.
            Quote(result, s);
            return result.ToString();
        }

        public override string ToString()
        {
            StringBuilder result = new StringBuilder();
            this.ToString(result);
            return result.ToString();
        }

        public void ToString(StringBuilder result)
        {
            // Writes compact JSON with no spaces: keys "a"=1 and "b"="x" give {"a":1,"b":"x"}.
            result.Append("{");
            int i = 0;
            foreach (string key in this.order)
            {
                if (i > 0)
                {
                    result.Append(",");
                }
                Quote(result, key);
                result.Append(":");
                FormatValue(result, this.values[key]);
                i += 1;
            }
            result.Append("}");
        }

        #endregion

        #region Private Methods

        private static void Quote(StringBuilder result, string s)
        {
            if (s == null)
            {
                // A null string is written as "", not as the JSON literal null.
                result.Append("\"\"");
                return;
            }
            result.Append('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': result.Append("\\\""); break;
                    case '\\': result.Append("\\\\"); break;
                    case '\b': result.Append("\\b"); break;
                    case '\f': result.Append("\\f"); break;
                    case '\n': result.Append("\\n"); break;
                    case '\r': result.Append("\\r"); break;
                    case '\t': result.Append("\\t"); break;
                    default:
                        if (c < ' ')
                        {
                            result.Append("\\u").Append(((int)c).ToString("x4"));
                        }
                        else
                        {
                            result.Append(c);
                        }
                        break;
                }
            }
            result.Append('"');
        }

        private static void FormatValue(StringBuilder result, object obj)
        {
            // A database null serializes exactly like a null reference.
            if (obj == null || obj == DBNull.Value)
            {
                result.Append("null");
            }
            else if (obj is JSONObject)
            {
                (obj as JSONObject).ToString(result);
            }
            else if (obj is JSONArray)
            {
                (obj as JSONArray).ToString(result);
            }
            else if (obj is bool)
            {
                result.Append(obj.ToString().ToLower());
            }
            else if (obj is string || obj is Enum || obj is char || obj is DateTime || obj is Guid)
            {
                Quote(result, obj.ToString());
            }
            else if (obj is IFormattable)
            {
                // Numbers use invariant culture so the decimal separator is always a dot: 1.5
                // stays 1.5, never 1,5.
                result.Append(((IFormattable)obj).ToString(null, CultureInfo.InvariantCulture));
            }
            else
            {
                // Anything else falls back to a quoted ToString, so the output stays well-formed
                // text.
                Quote(result, obj.ToString());
            }
        }

        #endregion
    }
}
