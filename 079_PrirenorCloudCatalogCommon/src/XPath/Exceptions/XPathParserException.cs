/*
 * Thrown by XPathParser.ParseExpression when parsing fails; the message includes the expression
 * and the reason.
 */
using System;

namespace Prirenor.Cloud.Catalog.Common.XPath.Exceptions
{
    public class XPathParserException : System.Exception
    {
        public XPathParserException(string message) : base(message)
        {
        }

        public XPathParserException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
