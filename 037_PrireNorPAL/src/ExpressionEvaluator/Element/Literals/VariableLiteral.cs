/*
 * Holds a named variable whose value is supplied through setInternalValue. That setter also
 * records whether the value is a DateTime or a bool, which lets comparison operators pick the date
 * or boolean rule. Each typed resolve method throws an undeclared-variable exception while no
 * value is set, and wraps a failed cast in an invalid-variable-type exception.
 */
using System;
using PrireNor.PAL.ExpressionEvaluator.Exception;
using PrireNor.PAL.ExpressionEvaluator.Interface;
using PrireNor.PAL.ExpressionEvaluator.Token;

namespace PrireNor.PAL.ExpressionEvaluator.Element.Literals
{
    public class VariableLiteral : Literal, INumericElement, IBooleanElement, IDateTimeElement
    {
        /// <summary>
        /// Null until a value is set; isNull reports exactly this state.
        /// </summary>
        private Object internalValue;
        private bool bIsDate;
        private bool bIsBoolean;

        public Object getInternalValue()
        {
            return internalValue;
        }

        public void setInternalValue(Object oValue)
        {
            internalValue = oValue;
            bIsDate = oValue is DateTime;
            // The test against bool? matches any boxed bool and is false for null, so setting null
            // clears both flags.
            bIsBoolean = oValue is Boolean?;
        }

        public bool isDate()
        {
            return bIsDate;
        }

        public bool mayBeBoolean()
        {
            return bIsBoolean;
        }

        public string getName()
        {
            return token.toString();
        }

        public VariableLiteral(Token.Token token):base(token)
        {
        }

        /// Get the value
        public override object resolve()
        {
            return internalValue;
        }

        #region  IBooleanElement Implementation
        public bool resolveBoolean()
        {
            if (internalValue == null)
            {
                throw new ExpressionEvaluatorUndeclaredVariableException(token);
            }
            try
            {
                // The unboxing cast accepts only a boxed bool, so a variable holding 1 or the text
                // true throws here instead of converting.
                return (bool) internalValue;
            }
            catch (InvalidCastException ex)
            {
                throw new ExpressionEvaluatorInvalidVariableTypeException(internalValue, "boolean", ex);
            }
        }
        #endregion
        #region  INumericElement Implementation
        public double resolveDouble()
        {
            if (internalValue == null)
            {
                throw new ExpressionEvaluatorUndeclaredVariableException(token);
            }

            try
            {
                return System.Convert.ToDouble(internalValue);
            }
            catch (InvalidCastException ex)
            {
                throw new ExpressionEvaluatorInvalidVariableTypeException(internalValue, "number", ex);
            }
        }
        #endregion
        #region IDateTimeElement implementation
        public DateTime resolveDate()
        {
            if (internalValue == null)
            {
                throw new ExpressionEvaluatorUndeclaredVariableException(token);
            }

            try
            {
                // Only a boxed DateTime unboxes here; a date held as text throws the wrapped type
                // exception.
                return (DateTime) internalValue;
            }
            catch (InvalidCastException ex)
            {
                throw new ExpressionEvaluatorInvalidVariableTypeException(internalValue, "datetime", ex);
            }
        }
        #endregion

        public override bool isNull()
        {
            return (internalValue == null);
        }
    }
}
