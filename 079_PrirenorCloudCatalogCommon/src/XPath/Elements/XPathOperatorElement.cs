/*
 * XPath element for an operator, typed by the given string and optionally holding its token.
 */
namespace Prirenor.Cloud.Catalog.Common.XPath.Elements
{
    public sealed class XPathOperatorElement : XPathElement
    {
        internal XPathOperatorElement(string type, string token)
            : base(type)
        {
            Token = token;
        }

        internal XPathOperatorElement(string type)
            : base(type)
        {
        }

        /// <summary>
        /// Pads the token with one space on each side, so "and" yields " and ".
        /// </summary>
        public override string GetFullToken()
        {
            return " " + Token + " ";
        }
    }
}
