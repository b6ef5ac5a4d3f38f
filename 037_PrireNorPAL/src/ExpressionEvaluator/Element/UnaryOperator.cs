/*
 * Base for one-operand operators: fillArguments pops a single operand off the argument stack, and
 * print and toString put the operator symbol before that operand.
 */
using System;
using System.Collections;
using PrireNor.PAL.ExpressionEvaluator.Exception;
using PrireNor.PAL.ExpressionEvaluator.Interface;
using PrireNor.PAL.ExpressionEvaluator.Token;

namespace PrireNor.PAL.ExpressionEvaluator.Element
{
    public abstract class UnaryOperator : GenericOperator
    {
        protected Element postOperand;

        protected UnaryOperator(OperatorToken operatorToken) : base(operatorToken)
        {
        }

        public override void fillArguments(System.Collections.Stack arguments)
        {
            // Stack.Pop on an empty stack throws InvalidOperationException, so the operand must
            // already be pushed when this runs.
            postOperand = (Element) arguments.Pop();
        }

        public override void print()
        {
            System.Console.Out.Write("( ");
            System.Console.Out.Write(token.toString());
            postOperand.print();
            System.Console.Out.Write(" )");
        }

        public string toString()
        {
            return token.toString() + postOperand;
        }

        /// <summary>
        /// Validate that operands are numeric literals, for operator !
        /// </summary>
        protected void applyNumericOperandsValidation()
        {
            // Unlike the binary check, which inspects only literals, this rejects any operand that
            // is not INumericElement, including nested boolean operators.
            if (!(postOperand is INumericElement))
            {
                throw new ExpressionEvaluatorInvalidDataTypeException(this, postOperand);
            }
        }
    }
}
