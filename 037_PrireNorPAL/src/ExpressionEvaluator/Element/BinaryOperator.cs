using System;
using System.Collections;
using PrireNor.PAL.ExpressionEvaluator.Element.Literals;
using PrireNor.PAL.ExpressionEvaluator.Exception;
using PrireNor.PAL.ExpressionEvaluator.Interface;
using PrireNor.PAL.ExpressionEvaluator.Token;

namespace PrireNor.PAL.ExpressionEvaluator.Element
{
    /// <summary>
    /// Base for operators that take two operands, which are popped from the argument stack.
    /// </summary>
    public abstract class BinaryOperator:GenericOperator
    {
        public Element getLeftOperand()
        {
            return leftOperand;
        }

        public void setLeftOperand(Element value)
        {
            leftOperand = value;
        }

        public Element getRightOperand()
        {
            return rightOperand;
        }

        public void setRightOperand(Element value)
        {
            rightOperand = value;
        }

        protected Element leftOperand;
        protected Element rightOperand;

        public BinaryOperator(OperatorToken token):base(token)
        {
        }

        /// <summary>
        /// The right operand is on top of the stack, so it must be popped first; swapping these
        /// would reverse the operands of division, subtraction and comparisons.
        /// </summary>
        public override void  fillArguments(System.Collections.Stack arguments)
        {
            rightOperand = (Element) arguments.Pop();
            leftOperand = (Element) arguments.Pop();
        }

        public override void  print()
        {
            System.Console.Out.Write("( ");
            leftOperand.print();
            System.Console.Out.Write(token.toString());
            rightOperand.print();
            System.Console.Out.Write(" )");
        }

        public string toString()
        {
            // Concatenation calls each operand's ToString, which literals override to return their
            // token text.
            return leftOperand + token.toString() + rightOperand;
        }

        /// <summary>
        /// Validate that operands are numeric literals, for operators *, /, + and -
        /// </summary>
        protected void  applyNumericOperandsValidation()
        {
            // Only literals are checked; operators and variables pass here and fail later, if at
            // all, when they are cast and resolved.
            if ((leftOperand is Literal) && !(leftOperand is NumericLiteral) && !(leftOperand is VariableLiteral))
            {
                throw new ExpressionEvaluatorInvalidDataTypeException(this, leftOperand);
            }
            
            if ((rightOperand is Literal) && !(rightOperand is NumericLiteral) && !(rightOperand is VariableLiteral))
            {
                throw new ExpressionEvaluatorInvalidDataTypeException(this, rightOperand);
            }
        }

        /// <summary>
        /// Can resolve an operator as datetime if all the operands are dates 
        /// </summary>
        /// <returns>True if can resolve the oeprator</returns>
        protected bool canResolveDateTime()
        {
            // Both sides must report a date; a string literal always does, while a variable does
            // so only when it holds a DateTime.
            if ((leftOperand is IDateTimeElement) && (rightOperand is IDateTimeElement) && ((IDateTimeElement) leftOperand).isDate() && ((IDateTimeElement) rightOperand).isDate())
            {
                // Both elements must be date time elements and are dates
                if ((leftOperand is VariableLiteral) || (rightOperand is VariableLiteral))
                {
                    // One of the operands must be a variable literal, because date values comes from them
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Can resolve an operator as boolean if the operands are boolean or numeric boolean type
        /// </summary>
        /// <returns>True if can resolve the operands into booleans. False otherwise</returns>
        protected bool canResolveBoolean()
        {
            bool bResult = true;

            // Accepted pairs are boolean with boolean, or boolean with numeric; two numerics alone
            // fall to numeric comparison.
            if ((leftOperand is IBooleanElement && rightOperand is IBooleanElement) || 
                (leftOperand is IBooleanElement && rightOperand is INumericElement) ||
                (leftOperand is INumericElement && rightOperand is IBooleanElement))
            {
                // One of the operands must be a variable literal, because boolean values comes from them
                bResult = bResult && ((leftOperand is VariableLiteral) || (rightOperand is VariableLiteral));

                // Verify that variable literal value is a valid boolean value
                if (leftOperand is VariableLiteral)
                    bResult = bResult && (((VariableLiteral) leftOperand).mayBeBoolean());

                if (rightOperand is VariableLiteral)
                    bResult = bResult && (((VariableLiteral) rightOperand).mayBeBoolean());

                // Variables were already checked above, so only non-variable numerics are tested
                // here, and only 0 or 1 may act as booleans.
                if (leftOperand is INumericElement && !(leftOperand is VariableLiteral))
                    bResult = bResult && (((INumericElement)leftOperand).mayBeBoolean());

                if (rightOperand is INumericElement && !(rightOperand is VariableLiteral))
                    bResult = bResult && (((INumericElement)rightOperand).mayBeBoolean());
            } 
            else 
            {
                bResult = false;
            }

            return bResult;
        }

        /// <summary>
        /// In boolean expressions We need to find what value is comparing a certain literal variable variable.
        /// In expressions like "#foo and #bar == true" returns "true", so it can be calculated as advanced query
        /// </summary>
        /// <param name="variableLiteral">Literal to find the value that its comparing with</param>
        public override string findLiteralValue(VariableLiteral variableLiteral)
        {
            // Reference equality is used, so only this exact element instance matches, not another
            // token with the same name.
            if (leftOperand == variableLiteral)
            {
                // At left there was the literal variable we're looking for, so return the value of the
                // right operand (compare with)
                return rightOperand.ToString();
            }
            else if (rightOperand == variableLiteral)
            {
                //At right there is the literal, so return the value of the left operand
                return leftOperand.ToString();
            }
            else
            {
                // The left subtree is searched first, and an empty result means not found, so the
                // first match wins. For "#foo and #bar == true", searching for #bar returns
                // "true".
                if (leftOperand is BinaryOperator)
                {
                    var result = leftOperand.findLiteralValue(variableLiteral);
                    if (result.Length > 0)
                        return result;
                }

                if (rightOperand is BinaryOperator)
                {
                    var result = rightOperand.findLiteralValue(variableLiteral);
                    if (result.Length > 0)
                        return result;
                }
            }

            // An empty string signals that the variable does not occur in this subtree.
            return "";
        }
    }
}
