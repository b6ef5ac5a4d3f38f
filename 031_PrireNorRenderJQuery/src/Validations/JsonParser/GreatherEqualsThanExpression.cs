/*
 * Binary expression emitting the operator "greater-equals-than". Construction throws unless the
 * first argument is an XPathValue.
 */
using System;

namespace PrireNor.Render.JQuery.Validations.JsonParser
{
    class GreatherEqualsThanExpression : BinaryExpression
    {
        public GreatherEqualsThanExpression(Object element1, Object element2)
            : base("greater-equals-than", element1, element2)
        {
        }
    }
}
