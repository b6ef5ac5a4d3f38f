/*
 * Static entry point that parses an expression string with the jQuery expression factory, so
 * evaluation produces the factory's condition nodes; the one-argument overload uses an empty
 * context.
 */
using System;
using PrireNor.PAL.XPath.Parser;

namespace PrireNor.Render.JQuery.Validations.JsonParser
{
    public class JsonParserUtil
	{

        private JsonParserUtil()
		{
		}

        public static Object evaluateXPath(String expression)
		{
			return evaluateXPath(expression, "");
		}

        public static Object evaluateXPath(String expression, String xpathContext)
		{
			JQueryExpressionFactory factory = new JQueryExpressionFactory();

			// A new factory is created on each call; the factory holds no state.
			return XPathParserUtil.evaluateXPath(null,expression, xpathContext, false, factory, null);

		}
	}
}
