/*
 * Holds a literal token from a parsed expression and turns it into a .NET value according to its
 * element type: a string without its quotes, a long or double, a bool, or null. When the
 * expression is rebuilt as text, the raw token is used unchanged.
 */
namespace Prirenor.Cloud.Catalog.Common.XPath.Elements
{
    public class XPathConstantElement : XPathElement
    {
        internal XPathConstantElement(string type) : base(type)
        {
        }
        
        public object Value 
        {
            get
            {
                if (Type == XPathElementTypes.StringConstant)
                {
                    // The first character is taken as the delimiter, and one character is cut from
                    // each end. For example 'it\'s' gives it's.
                    var delimiter = Token[0];
                    var returnString = Token.Substring(1, Token.Length - 2);
                    // Only escapes of the token's own delimiter are undone; other backslashes
                    // stay.
                    return delimiter == '\'' ? returnString.Replace("\\\'", "\'") : returnString.Replace("\\\"", "\"");
                }
                if (Type == XPathElementTypes.NumberConstant)
                {
                    // A token with a dot becomes a double and any other becomes a long. Decimal
                    // numbers are parsed with the invariant culture, whatever the locale.
                    return Token.Contains(".") ? (object)System.Convert.ToDouble(Token, System.Globalization.CultureInfo.InvariantCulture) : System.Convert.ToInt64(Token);
                }
                if (Type == XPathElementTypes.BooleanConstant)
                {
                    // Convert.ToBoolean accepts "true" or "false" in any letter case and throws
                    // FormatException for any other text.
                    return System.Convert.ToBoolean(Token);
                }
                if (Type == XPathElementTypes.NullConstant)
                {
                    return null;
                }
                // Any other constant type, such as the plain Constant type, returns the token text
                // as it is.
                return Token;
            }
        }

        public override string CombineTokens(string joinCharacter = "")
        {
            // Gives the full token, including the quotes of a string constant, and ignores
            // joinCharacter.
            return GetFullToken();
        }
    }
}
