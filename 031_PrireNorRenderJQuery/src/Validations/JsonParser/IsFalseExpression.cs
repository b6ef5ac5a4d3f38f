/*
 * Unary expression built with the operator name "is-false" for its single operand.
 */
using System;

namespace PrireNor.Render.JQuery.Validations.JsonParser
{
    class IsFalseExpression : UnaryExpression
    {
        public IsFalseExpression(Object element1)
            : base("is-false", element1)
        {
        }
    }
}
