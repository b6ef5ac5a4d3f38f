/*
 * Leaf node for a literal. Value converts the raw token text according to the constant kind, and
 * other kinds such as DateTime come back as the unchanged token.
 */
using System;
using System.Globalization;

namespace Prirenor.oData.Core.Query.Actions.Parsers.Elements
{
    public class ConstantElement<T> : Element<T>
    {
        internal ConstantElement(string type) : base(type)
        {
        }

        public object Value
        {
            get
            {
                if (Type == ElementTypes.StringConstant )
                {
                    // Return without quotes strings
                    // Check if type is single o double quotes
                    if (Token[0] == '\'')
                    {
                        // Quotes are trimmed from both ends and escaped quotes are undone, so
                        // 'it\'s' becomes it's.
                        return Token.Trim(new char[] { '\'' }).Replace("\\\'", "'");
                    }
                    else
                    {
                        return Token.Trim(new char[] { '\"' }).Replace("\\\"", "\"");
                    }
                }
                    
                if (Type == ElementTypes.NumberConstant)
                {
                    // Convert numbers
                    if (Token.Contains("."))
                    {
                        // A dotted token such as "3.5" is read with the invariant culture, giving
                        // 3.5 regardless of server locale. Any other token becomes an Int64, so
                        // "42" gives 42L.
                        double.TryParse(Token, NumberStyles.Any, CultureInfo.InvariantCulture, out var result);
                        return result;
                    }
                    else
                    {
                        return Convert.ToInt64(Token);
                    }
                }

                if (Type == ElementTypes.BooleanConstant)
                {
                    // Accepts "true" or "false" in any letter case.
                    return Convert.ToBoolean(Token);
                }

                // If no type specific, return only token
                return Token;
            }
        }

        /// <summary>
        /// The rebuilt text is the literal as written, quotes included.
        /// </summary>
        internal override string CombineTokens(string joinCharacter = "")
        {
            return GetFullToken();
        }
    }
}
