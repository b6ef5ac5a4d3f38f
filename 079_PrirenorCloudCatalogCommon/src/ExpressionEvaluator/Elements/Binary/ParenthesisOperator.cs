/*
 * Parenthesis element that adds nothing of its own to evaluation or output. It resolves to null,
 * takes no arguments from the stack, prints nothing, renders as an empty string and finds no
 * literal. Its alias is the stored sAlias value, with no alias provider consulted.
 */
using System;
using System.Collections.Generic;

using Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Elements.Literals;
using Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Tokens;

namespace Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Elements.Binary
{
    public class ParenthesisOperator : GenericOperator
    {
        public ParenthesisOperator(OperatorToken token)
            : base(token)
        {
        }

        public override Object Resolve()
        {
            return null;
        }

        public override void FillArguments(Stack<Element> arguments)
        {
        }


        public override void Print()
        {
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
            return sAlias;
        }
    }
}
