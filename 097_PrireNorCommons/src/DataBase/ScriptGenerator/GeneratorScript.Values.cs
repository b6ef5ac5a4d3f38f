using System;
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PrireNor.Commons.DataBase.ScriptGenerator.Model;

namespace PrireNor.Commons.DataBase.ScriptGenerator
{
    public static partial class GeneratorScript
    {
        /// <summary>
        /// The SQL literal of a column's value for a generated script: NULL, numbers as they are,
        /// booleans as 1/0, anything else (text, dates, JSON) quoted with its quotes doubled; the
        /// column's convert function, when it has one, wraps the literal.
        /// </summary>
        private static string CalculateScriptValue(Column column)
        {
            object value = column.Value;
            string literal;
            if (value == null || value == DBNull.Value)
            {
                literal = "NULL";
            }
            else if (value is bool)
            {
                literal = (bool)value ? "1" : "0";
            }
            else if (value is sbyte || value is byte || value is short || value is ushort || value is int || value is uint
                     || value is long || value is ulong || value is float || value is double || value is decimal)
            {
                literal = Convert.ToString(value, CultureInfo.InvariantCulture);
            }
            else
            {
                string text = value is JToken ? ((JToken)value).ToString(Formatting.None)
                    : value is DateTime ? ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture)
                    : Convert.ToString(value, CultureInfo.InvariantCulture);
                literal = "'" + text.Replace("'", "''") + "'";
            }

            return string.IsNullOrEmpty(column.ConvertFunction) ? literal : column.ConvertFunction + "(" + literal + ")";
        }
    }
}
