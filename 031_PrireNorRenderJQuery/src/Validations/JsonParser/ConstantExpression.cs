/*
 * Wraps a fixed value as an expression node whose eval returns that value unchanged, null
 * included.
 */
using System;

namespace PrireNor.Render.JQuery.Validations.JsonParser
{
    public class ConstantExpression : AbstractXPathExpression
    {
        private object value;

        public ConstantExpression(Object value)
        {
            this.value = value;
        }

        public override object eval()
        {
            return value;
        }
    }
}
