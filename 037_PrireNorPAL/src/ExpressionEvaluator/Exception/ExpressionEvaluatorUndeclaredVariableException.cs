/*
 * VariableLiteral throws this from each typed resolve method while its value is still null. The
 * message is built by string concatenation from the token object itself.
 */
using System;
using PrireNor.PAL.ExpressionEvaluator.Token;

namespace PrireNor.PAL.ExpressionEvaluator.Exception
{
    public class ExpressionEvaluatorUndeclaredVariableException:ExpressionEvaluatorException
    {
        public ExpressionEvaluatorUndeclaredVariableException(System.String message):base(message)
        {
        }

        public ExpressionEvaluatorUndeclaredVariableException(System.Exception cause):base(cause.Message, cause)
        {
        }

        public ExpressionEvaluatorUndeclaredVariableException(System.String message, System.Exception cause):base(message, cause)
        {
        }

        public ExpressionEvaluatorUndeclaredVariableException(Token.Token token):base("Variable " + token + " not assigned")
        {
        }
    }
}
