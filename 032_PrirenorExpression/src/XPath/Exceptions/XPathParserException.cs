/*
 * Raised by XPathParser when the parser engine reports an error; the message carries the
 * expression and the reason.
 */
using System;

namespace Prirenor.Expression.XPath.Exceptions
{
    public class XPathParserException : Exception
    {
        public XPathParserException(string message)
            : base(message)
        {
        }

        public XPathParserException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
