/*
 * Operator leaf whose full token is padded with a space on each side, so "=" becomes " = " when
 * tokens are joined or collapsed.
 */
namespace Prirenor.Expression.XPath.Elements
{
    public sealed class XPathOperatorElement :XPathElement
    {
        internal XPathOperatorElement(string type, string token):base(type)
        {
            Token = token;
        }

        internal XPathOperatorElement(string type)
            : base(type)
        {
        }

        public override string GetFullToken()
        {
            return " " + Token + " " ;
        }
    }
}
