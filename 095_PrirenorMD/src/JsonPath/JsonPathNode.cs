/*
 * Holds an immutable value paired with a non-empty path string. Static helpers copy the values or
 * the paths of a collection of nodes into arrays, in enumeration order.
 */
using System;
using System.Collections;

namespace JsonPath
{
    [ Serializable ]
    public sealed class JsonPathNode
    {
        private readonly object value;
        private readonly string path;

        public JsonPathNode(object value, string path)
        {
            // Value may be null, but the path must be neither null nor empty.
            if (path == null) throw new ArgumentNullException("path");
            if (path.Length == 0) throw new ArgumentException("path");

            this.value = value;
            this.path = path;
        }

        public object Value { get { return value; } }
        public string Path { get { return path; } }

        public override string ToString()
        {
            // A null value prints as an empty string, as in "a.b = ".
            return Path + " = " + Value;
        }

        public static object[] ValuesFrom(ICollection nodes)
        {
            // A null collection gives an empty array. Each element is cast to JsonPathNode, so any
            // other element type throws InvalidCastException.
            object[] values = new object[nodes != null ? nodes.Count : 0];
            if (values.Length > 0)
            {
                int index = 0;
                foreach (JsonPathNode node in nodes)
                    values[index++] = node.Value;
            }
            return values;
        }

        public static string[] PathsFrom(ICollection nodes)
        {
            // Same sizing and casting rules as ValuesFrom.
            string[] paths = new string[nodes != null ? nodes.Count : 0];
            if (paths.Length > 0)
            {
                int index = 0;
                foreach (JsonPathNode node in nodes)
                    paths[index++] = node.Path;
            }
            return paths;
        }
    }
}
