/*
 * Base for every operator element. It keeps the operator token to answer precedence and hands that
 * token's plain token to Element, while subclasses pull their operands off an argument stack
 * through fillArguments.
 */
using System.Collections;
using PrireNor.PAL.ExpressionEvaluator.Token;

namespace PrireNor.PAL.ExpressionEvaluator.Element
{
    public abstract class GenericOperator : Element
    {
        public GenericOperator(OperatorToken operatorToken):base(operatorToken.getToken())
        {
            this.operatorToken = operatorToken;
        }

        public int getPrecedence()
        {
            return operatorToken.getPrecedence();
        }

        public abstract void fillArguments(System.Collections.Stack arguments);
        private OperatorToken operatorToken;
    }
}
