/*
 * Turns a constant leaf of the XPath tree into a CLR value: Value reads the element's Type and
 * converts its raw Token text, while CombineTokens gives back only the token text.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace Prirenor.Expression.XPath.Elements
{
    public class XPathConstantElement : XPathElement
    {
        public object Value
        {
            get
            {
                // String constants keep their surrounding quote characters in Token; after the
                // optional unescaping, Substring drops the first and last character, so 'ab'
                // yields ab.
                if (Type == XPathElementTypes.StringConstant)
                {
                    var token = Token;
                    // Unescapes once, so an escaped backslash becomes a literal backslash.
                    if (token.Contains("\\"))
                    {
                        token = Regex.Unescape(token);
                    }
                    return token.Substring(1, token.Length - 2);
                }
                if (Type == XPathElementTypes.NumberConstant)
                {
                    // Decimal numbers are parsed with the invariant culture, so "1.5" does not
                    // depend on the thread culture.
                    if (Token.Contains("."))
                    {
                        return Convert.ToDouble(Token, System.Globalization.CultureInfo.InvariantCulture);
                    }
                    
                    // Without a dot the text is converted to Int64, so "42" gives a long 42 while
                    // "1.5" gives a double 1.5.
                    return Convert.ToInt64(Token);
                }
                if (Type == XPathElementTypes.BooleanConstant)
                {
                    return Convert.ToBoolean(Token);
                }
                if (Type == XPathElementTypes.NullConstant)
                {
                    return null;
                }

                // Types outside the four constant kinds, such as the generic Constant type, return
                // the raw token unchanged.
                return Token;
            }
        }

        internal XPathConstantElement(string type) : base(type)
        {

        }

        public override string CombineTokens(string joinCharacter = "")
        {
            return GetFullToken();
        }
    }
}
