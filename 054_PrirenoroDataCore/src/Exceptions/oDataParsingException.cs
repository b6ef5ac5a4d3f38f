/*
 * Base error for query parsing, with subclasses for a single bad token and for an expression that
 * cannot be parsed.
 */
using System;

namespace Prirenor.oData.Core.Exceptions
{
    public class oDataParsingException : Exception
    {
        public oDataParsingException(string message) : base(message)
        {
        }

        public oDataParsingException(string message, Exception inner) : base(message, inner)
        {
        }
    }

    public class oDataParsingInvalidTokenException : oDataParsingException
    {
        /// <summary>
        /// The message joins the token kind and text, so token "eqq" with kind "operator" gives
        /// "Invalid operator token 'eqq'".
        /// </summary>
        public oDataParsingInvalidTokenException(string token, string tokenType) : base("Invalid " + tokenType + " token '" + token + "'")
        {
        }
    }

    public class oDataParsingInvalidExpressionException : oDataParsingException
    {
        public oDataParsingInvalidExpressionException(string expression, string failMessage) : base("Cannot parse expression '" + expression + "'")
        {
        }
    }


}
