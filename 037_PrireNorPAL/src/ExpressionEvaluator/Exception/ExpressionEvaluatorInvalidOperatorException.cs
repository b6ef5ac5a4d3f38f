/*
 * OperatorFactory raises this when a token has no table entry or has an unknown creation code. The
 * token constructor appends the token text to a fixed prefix; the other constructors pass the
 * message and cause to the base class.
 */
using System;
using PrireNor.PAL.ExpressionEvaluator.Token;

namespace PrireNor.PAL.ExpressionEvaluator.Exception
{
    public class ExpressionEvaluatorInvalidOperatorException:ExpressionEvaluatorException
    {
        public ExpressionEvaluatorInvalidOperatorException(System.String message):base(message)
        {
        }

        public ExpressionEvaluatorInvalidOperatorException(System.Exception cause):base(cause.Message, cause)
        {
        }

        public ExpressionEvaluatorInvalidOperatorException(System.String message, System.Exception cause):base(message, cause)
        {
        }

        public ExpressionEvaluatorInvalidOperatorException(Token.Token token):base("Cannot parse operator token --> " + token.toString())
        {
        }
    }
}
