/*
 * Stands for a parenthesis during parsing and does nothing on its own. It takes no arguments from
 * the stack, resolves to null, prints nothing, renders as empty text and finds no variable values.
 */
using Prirenor.Expression.Elements.Literals;
using Prirenor.Expression.Tokens;
using System.Collections.Generic;

namespace Prirenor.Expression.Elements.Binary
{
    public class ParenthesisOperator : GenericOperator
    {
        public ParenthesisOperator(OperatorToken token) : base(token)
        {
            // Lets do nothing
        }

        public override object Resolve()
        {
            return null;
        }

        public override void FillArguments(Stack<Element> arguments)
        {
            return;
        }

        public override void Print()
        {
            return;
        }

        public override string GetExpression(bool useAlias)
        {
            return "";
        }

		public override Literal FindLiteralVariableValue(VariableLiteral variableLiteral)
        {
            return null;
        }

        protected override string GetAlias()
        {
            // Returns the stored alias directly, without consulting the context's alias provider.
            return sAlias;
        }
    }
}
