/*
 * Signals a number that could not be read. The string constructor puts a fixed prefix before the
 * bad text, and the cause constructors reuse or replace the inner exception's message.
 */
using System;

namespace PrireNor.PAL.ExpressionEvaluator.Exception
{
    public class ExpressionEvaluatorInvalidNumericValueException:ExpressionEvaluatorException
    {
        public ExpressionEvaluatorInvalidNumericValueException(System.Exception cause):base(cause.Message, cause)
        {
        }

        public ExpressionEvaluatorInvalidNumericValueException(System.String message, System.Exception cause):base(message, cause)
        {
        }

        public ExpressionEvaluatorInvalidNumericValueException(System.String invalidValue):base("Invalid numeric value --> " + invalidValue)
        {
        }
    }
}
