/*
 * Expression node for a path reference: it keeps a path and an optional context, and eval returns
 * an XPathValue holding the two joined through XPathUtil.ConcatXPath. The two-argument constructor
 * uses an empty context.
 */
using System;
using PrireNor.PAL.XPath.Parser;

namespace PrireNor.Render.JQuery.Validations.JsonParser
{
    public class XpathExpression : AbstractXPathExpression
    {
        private string xpath;
		private string xpathContext;

        public XpathExpression(Object scope, string xpath)
			: this(scope, xpath, "")
        {

        }

		public XpathExpression(Object scope, string xpath, string xpathContext)
		{
			this.xpath = xpath;
			this.xpathContext = xpathContext;
		}

        public override object eval()
        {
			// A new XPathValue is built on each evaluation; UnaryExpression requires an object of
			// this type as its operand.
			return new XPathValue(PrireNor.PAL.XPath.XPathUtil.ConcatXPath(xpathContext, xpath));
        }
    }
}
