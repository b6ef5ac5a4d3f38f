/*
 * Exception type for expression evaluation errors; the cause-only constructor reads cause.Message,
 * so a null cause throws NullReferenceException.
 */
using System;
namespace PrireNor.PAL.ExpressionEvaluator.Exception
{
    public class ExpressionEvaluatorException : System.Exception
    {
        public ExpressionEvaluatorException(String message) : base(message)
        {
        }

        public ExpressionEvaluatorException(System.Exception cause) : base (cause.Message, cause)
        {
        }

        public ExpressionEvaluatorException(String message, System.Exception cause) : base (message,cause)
        {
        }
    }
}
