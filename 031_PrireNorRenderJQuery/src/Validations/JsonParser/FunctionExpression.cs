/*
 * Expression node that stores a function name. Each eval returns a new Function carrying that
 * name, which BinaryExpression then records as a function operand.
 */
using System;

namespace PrireNor.Render.JQuery.Validations.JsonParser
{
    class FunctionExpression : AbstractXPathExpression
    {
        private String functionName;

        public FunctionExpression(String functionName)
        {
            this.functionName = functionName;
        }

        override public object eval()
        {
            return new Function(this.functionName);
        }
    }
}
