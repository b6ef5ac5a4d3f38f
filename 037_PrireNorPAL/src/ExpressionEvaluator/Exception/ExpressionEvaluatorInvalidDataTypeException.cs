/*
 * Reports an operand whose type an operator cannot use; the two-element constructor builds the
 * message from both elements, while the others forward a message or cause.
 */
using System;
using PrireNor.PAL.ExpressionEvaluator.Element;

namespace PrireNor.PAL.ExpressionEvaluator.Exception
{
    public class ExpressionEvaluatorInvalidDataTypeException:ExpressionEvaluatorException
    {
        public ExpressionEvaluatorInvalidDataTypeException(System.String message):base(message)
        {
        }

        public ExpressionEvaluatorInvalidDataTypeException(System.Exception cause):base(cause.Message, cause)
        {
        }

        public ExpressionEvaluatorInvalidDataTypeException(System.String message, System.Exception cause):base(message, cause)
        {
        }

        /// <summary>
        /// Interpolation calls ToString, so a literal shows its token text, and an operator, which
        /// defines only a lowercase toString, shows its type name.
        /// </summary>
        public ExpressionEvaluatorInvalidDataTypeException(Element.Element resolvingElement, Element.Element invalidElement):base($"Cannot resolve expression [{resolvingElement}], incompatible datatype for {invalidElement}")
        {
        }
    }
}
