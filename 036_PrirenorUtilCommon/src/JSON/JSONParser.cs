/*
 * Turns JSON text into a tree of values with a recursive-descent reader. ParseJSON starts a shared
 * index at zero and hands the text to ParseValue. ParseValue picks ParseObject, ParseArray,
 * ParseString or ParseNumber by the first non-white character, and these call ParseValue again for
 * nested members. Every helper takes the index by ref and leaves it just past what it consumed, so
 * the caller carries on from there. Failures are raised as JSONException with the zero-based
 * position, and the second overload turns them into a false flag.
 */
using System;
using System.Globalization;
using System.Text;

namespace Prirenor.UtilCommon.JSON
{
    /// <summary>
    /// Reads JSON text into JSONObject, JSONArray, string, int/long/double, bool or null.
    /// </summary>
    public static class JSONParser
    {
        /// <summary>
        /// Throws JSONException when the text is not a single JSON value.
        /// </summary>
        public static object ParseJSON(string json)
        {
            if (json == null)
            {
                throw new JSONException("Null JSON text.");
            }
            int index = 0;
            object value = ParseValue(json, ref index);
            // For "1 2", ParseValue stops at index 1 and SkipWhite moves to index 2, so the
            // leftover '2' makes this throw at character 2; only whitespace may follow the value.
            SkipWhite(json, ref index);
            if (index < json.Length)
            {
                throw Error("Unexpected text after the JSON value", index);
            }
            return value;
        }

        /// <summary>
        /// As ParseJSON, but returns null and sets success to false instead of throwing.
        /// </summary>
        public static object ParseJSON(string json, out bool success)
        {
            try
            {
                object value = ParseJSON(json);
                success = true;
                return value;
            }
            catch (JSONException)
            {
                // Only JSONException is caught, and that includes the null-text case, so null
                // input gives false here; any other exception still escapes.
                success = false;
                return null;
            }
        }

        private static JSONException Error(string message, int index)
        {
            // The position is the zero-based index into the text, so an unexpected '}' as the very
            // first character reports character 0.
            return new JSONException(message + " at character " + index + ".");
        }

        private static void SkipWhite(string json, ref int index)
        {
            // Accepts every character that char.IsWhiteSpace accepts, and stops at the end of the
            // text without error.
            while (index < json.Length && char.IsWhiteSpace(json[index]))
            {
                index++;
            }
        }

        private static object ParseValue(string json, ref int index)
        {
            SkipWhite(json, ref index);
            if (index >= json.Length)
            {
                throw Error("Unexpected end of JSON text", index);
            }
            char c = json[index];
            switch (c)
            {
                case '{': return ParseObject(json, ref index);
                case '[': return ParseArray(json, ref index);
                case '"': return ParseString(json, ref index);
            }
            // A leading '-' or digit always goes to ParseNumber, so a malformed number is rejected
            // there and not here.
            if (c == '-' || char.IsDigit(c))
            {
                return ParseNumber(json, ref index);
            }
            // Literals match case-sensitively and by prefix only: "truex" consumes "true", and
            // whichever caller looks next rejects the leftover 'x'.
            if (Follows(json, index, "true")) { index += 4; return true; }
            if (Follows(json, index, "false")) { index += 5; return false; }
            if (Follows(json, index, "null")) { index += 4; return null; }
            throw Error("Unexpected character '" + c + "'", index);
        }

        private static bool Follows(string json, int index, string word)
        {
            // Compares word ordinally against the text starting at index; a shorter remainder such
            // as "tru" does not compare equal.
            return string.CompareOrdinal(json, index, word, 0, word.Length) == 0;
        }

        private static JSONObject ParseObject(string json, ref int index)
        {
            JSONObject result = new JSONObject();
            // ParseValue only comes here on a '{', so the brace is skipped without a check.
            index++; // {
            SkipWhite(json, ref index);
            // An empty object returns at once; past this point a key is required after every
            // comma, so "{"a":1,}" fails with "Expected a quoted key".
            if (index < json.Length && json[index] == '}')
            {
                index++;
                return result;
            }
            while (true)
            {
                SkipWhite(json, ref index);
                if (index >= json.Length || json[index] != '"')
                {
                    throw Error("Expected a quoted key", index);
                }
                // Keys go through the same string reader, so escapes in keys are decoded too.
                string key = ParseString(json, ref index);
                SkipWhite(json, ref index);
                if (index >= json.Length || json[index] != ':')
                {
                    throw Error("Expected ':' after a key", index);
                }
                index++;
                // ParseValue skips any whitespace after the colon itself.
                result.put(key, ParseValue(json, ref index));
                SkipWhite(json, ref index);
                if (index >= json.Length)
                {
                    throw Error("Unterminated object", index);
                }
                if (json[index] == ',')
                {
                    index++;
                    continue;
                }
                if (json[index] == '}')
                {
                    index++;
                    return result;
                }
                throw Error("Expected ',' or '}'", index);
            }
        }

        private static JSONArray ParseArray(string json, ref int index)
        {
            JSONArray result = new JSONArray();
            index++; // [
            SkipWhite(json, ref index);
            // An empty array returns at once; "[1,]" fails because, after the comma, ParseValue
            // meets ']' and reports an unexpected character.
            if (index < json.Length && json[index] == ']')
            {
                index++;
                return result;
            }
            while (true)
            {
                result.Add(ParseValue(json, ref index));
                SkipWhite(json, ref index);
                if (index >= json.Length)
                {
                    throw Error("Unterminated array", index);
                }
                if (json[index] == ',')
                {
                    index++;
                    continue;
                }
                if (json[index] == ']')
                {
                    index++;
                    return result;
                }
                throw Error("Expected ',' or ']'", index);
            }
        }

        private static string ParseString(string json, ref int index)
        {
            StringBuilder result = new StringBuilder();
            // The loop reads up to the first quote that is not escaped.
            index++; // opening quote
            while (index < json.Length)
            {
                char c = json[index++];
                if (c == '"')
                {
                    return result.ToString();
                }
                if (c != '\\')
                {
                    result.Append(c);
                    continue;
                }
                // A backslash as the last character breaks out of the loop and ends in the
                // unterminated-string error.
                if (index >= json.Length)
                {
                    break;
                }
                char e = json[index++];
                switch (e)
                {
                    case '"': result.Append('"'); break;
                    case '\\': result.Append('\\'); break;
                    case '/': result.Append('/'); break;
                    case 'b': result.Append('\b'); break;
                    case 'f': result.Append('\f'); break;
                    case 'n': result.Append('\n'); break;
                    case 'r': result.Append('\r'); break;
                    case 't': result.Append('\t'); break;
                    case 'u':
                        int code;
                        if (index + 4 > json.Length || !int.TryParse(json.Substring(index, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out code))
                        {
                            throw Error("Bad \\u escape", index);
                        }
                        result.Append((char)code);
                        index += 4;
                        break;
                    default:
                        // index - 1 points at the escape letter, not at the backslash.
                        throw Error("Bad escape '\\" + e + "'", index - 1);
                }
            }
            throw Error("Unterminated string", index);
        }

        private static object ParseNumber(string json, ref int index)
        {
            int start = index;
            // Any '.', 'e', 'E', '+' or a later '-' marks the number as non-integer. The scan does
            // not check their order, so text such as "1-2" is rejected only by the double parse
            // below.
            bool isInteger = true;
            if (json[index] == '-')
            {
                index++;
            }
            while (index < json.Length)
            {
                char c = json[index];
                if (char.IsDigit(c))
                {
                    index++;
                }
                else if (c == '.' || c == 'e' || c == 'E' || c == '+' || c == '-')
                {
                    isInteger = false;
                    index++;
                }
                else
                {
                    break;
                }
            }
            string text = json.Substring(start, index - start);
            // "42" returns int 42, and "3000000000" is too big for int so it returns a long. An
            // integer too long for a long, and text such as "1.5e3", fall through to double
            // (1500).
            if (isInteger)
            {
                int i;
                if (int.TryParse(text, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out i))
                {
                    return i;
                }
                long l;
                if (long.TryParse(text, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out l))
                {
                    return l;
                }
            }
            double d;
            if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
            {
                return d;
            }
            // Reached by text no parse accepts, such as a lone "-" or "1-2".
            throw Error("Bad number '" + text + "'", start);
        }
    }
}
