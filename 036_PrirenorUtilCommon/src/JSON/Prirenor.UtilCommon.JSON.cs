/*
 * Holds an ordered list of values and writes it out as JSON text; JSONException is the exception
 * type declared for JSON errors. Items go in through Add, AddNull or put and come back through
 * get, the indexer or typed getters that cast. ToString walks the list and passes each value to
 * FormatValue, so nested JSONObject and JSONArray values write into the same StringBuilder.
 * Building an array from a string hands the parsing to JSONParser.ParseJSON.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Prirenor.UtilCommon.JSON
{
    public class JSONException : Exception
    {
        public JSONException(string message)
            : base(message)
        { }
        public JSONException(string message, Exception innerException)
            : base(message, innerException)
        { }
    }

    [System.Serializable()]
    public sealed class JSONArray
    {
        /// <summary>
        /// Backing list, kept in insertion order; it may hold null and any object, including nested
        /// JSONObject or JSONArray values.
        /// </summary>
        private List<object> items = new List<object>();
        public int length()
        {
            return items.Count;
        }
        public int Length
        {
            get { return items.Count; }
        }

        #region Constructors

        public JSONArray() { }
        public JSONArray(string arrayString)
        {
            // The cast throws InvalidCastException when the text parses to something other than an
            // array. On success this instance takes over the parsed array's list itself, not a
            // copy of it.
            JSONArray a = (JSONArray)JSONParser.ParseJSON(arrayString);
            this.items = a.items;
            a = null;
        }

        #endregion

        #region Public Methods

        public void Add(object value)
        {
            this.items.Add(value);
        }
        public void AddNull()
        {
            this.items.Add(null);
        }
        /// <summary>
        /// Null and DBNull become null, enums their quoted name, and bools lower case. Strings are
        /// quoted with backslashes escaped before double quotes, so the backslashes added for
        /// quotes are not doubled: a"b\ becomes "a\"b\\". Anything else uses its own ToString.
        /// </summary>
        private static string FormatValue(object obj)
        {
            if (obj == null || obj == DBNull.Value)
            {
                return "null";
            }
            else if (obj is Enum)
            {
                return "\"" + obj.ToString() + "\"";
            }
            else if (obj is bool)
            {
                return obj.ToString().ToLower();
            }
            else
            {
                string s = string.Empty;
                if (obj is string)
                {
                    s = "\"" + obj.ToString().Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
                }
                else
                {
                    s = obj.ToString();
                }
                return s;
            }
        }
        /// <summary>
        /// Same rules as the string-returning variant, but it appends to the caller's builder and
        /// recurses into nested JSONObject and JSONArray values, so a whole tree is written in one
        /// pass.
        /// </summary>
        private static void FormatValue(StringBuilder result, object obj)
        {
            if (obj == null || obj == DBNull.Value)
            {
                result.Append("null");
                return;
            }
            if (obj is Enum)
            {
                result.Append("\"");
                result.Append(obj.ToString());
                result.Append("\"");
                return;
            }
            if (obj is bool)
            {
                result.Append(obj.ToString().ToLower());
                return;
            }
            if (obj is string)
            {
                result.Append("\"");
                result.Append(obj.ToString().Replace("\\", "\\\\").Replace("\"", "\\\""));
                result.Append("\"");
                return;
            }
            if (obj is JSONObject)
            {
                (obj as JSONObject).ToString(result);
                return;
            }
            if (obj is JSONArray)
            {
                (obj as JSONArray).ToString(result);
                return;
            }
            result.Append(obj.ToString());
        }


        public override string ToString()
        {
            StringBuilder result = new StringBuilder();
            this.ToString(result);
            return result.ToString();
        }
        public void ToString(StringBuilder result)
        {
            if (result == null)
            {
                result = new StringBuilder();
            }

            result.Append("[");

            int i = 0;
            foreach (object o in this.items)
            {
                // A comma goes before every item except the first: an empty list gives [] and two
                // items give ["a",1].
                if (i > 0)
                {
                    result.Append(",");
                }

                FormatValue(result, o);

                i += 1;
            }

            result.Append("]");
        }

        /// <summary>
        /// The item is cast directly: a non-string item throws InvalidCastException and a null item
        /// returns null.
        /// </summary>
        public string getString(int i)
        {
            return (string)this.items[i];
        }
        public JSONObject getJSONObject(int index)
        {
            return (JSONObject)this.items[index];
        }
        public void put(object obj)
        {
            this.items.Add(obj);
        }
        public void reverse()
        {
            this.items.Reverse();
        }
        /// <summary>
        /// Removes only the first item equal to obj and does nothing when none matches.
        /// </summary>
        public void remove(object obj)
        {
            this.items.Remove(obj);
        }
        /// <summary>
        /// An index past the end appends instead of failing: with two items, put(5, x) adds x at
        /// index 2. An index inside the range overwrites that item, and a negative index makes the
        /// list throw ArgumentOutOfRangeException.
        /// </summary>
        public void put(int index, object value)
        {
            if (index > this.items.Count - 1)
            {
                this.items.Add(value);
            }
            else
            {
                this.items[index] = value;
            }
        }
        public object get(int index)
        {
            return this.items[index];
        }
        /// <summary>The value at the index (as get).</summary>
        public object this[int index] => this.get(index);
        public JSONArray getJSONArray(int index)
        {
            return (JSONArray)this.get(index);
        }
        #endregion
    }
}
