/*
 * Stands for a parenthesis token that resolves to null, takes no arguments from the stack and
 * prints nothing.
 */
using System.Collections;
using PrireNor.PAL.ExpressionEvaluator.Token;

namespace PrireNor.PAL.ExpressionEvaluator.Element.BinaryOperators
{
    public class ParenthesisOperator : GenericOperator
    {
        public ParenthesisOperator(OperatorToken token)
            : base(token)
        {
        }

        public override object resolve()
        {
            return null;
        }

        public override void fillArguments(Stack arguments)
        {
        }

        public override void print()
        {
        }
    }
}
