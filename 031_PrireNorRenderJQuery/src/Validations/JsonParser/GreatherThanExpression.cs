/*
 * Binary expression emitting "greater-than"; construction throws unless the first argument is an
 * XPathValue.
 */
using System;

namespace PrireNor.Render.JQuery.Validations.JsonParser
{
    class GreatherThanExpression : BinaryExpression
    {
        public GreatherThanExpression(Object element1, Object element2) : base("greater-than", element1, element2)
        {
        }
    }
}
