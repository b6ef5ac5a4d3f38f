/*
 * Reports a variable value that cannot be read as the requested type. VariableLiteral passes the
 * value and a type word (boolean, number or datetime), giving messages such as Cannot convert abc
 * into a boolean value.
 */
using System;

namespace PrireNor.PAL.ExpressionEvaluator.Exception
{
    public class ExpressionEvaluatorInvalidVariableTypeException:ExpressionEvaluatorException
    {
        public ExpressionEvaluatorInvalidVariableTypeException(System.String message):base(message)
        {
        }

        public ExpressionEvaluatorInvalidVariableTypeException(System.Exception cause):base(cause.Message, cause)
        {
        }

        public ExpressionEvaluatorInvalidVariableTypeException(System.String message, System.Exception cause):base(message, cause)
        {
        }

        public ExpressionEvaluatorInvalidVariableTypeException(System.Object internalValue, System.String newType):base("Cannot convert " + internalValue + " into a " + newType + " value")
        {
        }

        /// <summary>
        /// Keeps the failed cast as the inner exception, so the original InvalidCastException is
        /// still visible.
        /// </summary>
        public ExpressionEvaluatorInvalidVariableTypeException(System.Object internalValue, System.String newType, System.Exception cause):base("Cannot convert " + internalValue + " into a " + newType + " value", cause)
        {
        }
    }
}
