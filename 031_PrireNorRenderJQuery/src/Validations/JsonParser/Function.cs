/*
 * Carries a function name as its own type. BinaryExpression can then record the operand with
 * argumentType "function" rather than "const".
 */
using System;

namespace PrireNor.Render.JQuery.Validations.JsonParser
{
    public class Function
    {
        private String functionName;

        public Function(String functionName)
        {
            this.functionName = functionName;
        }

        public String FunctionName
        {
            get { return functionName; }
            set { functionName = value; }
        }
    }
}
