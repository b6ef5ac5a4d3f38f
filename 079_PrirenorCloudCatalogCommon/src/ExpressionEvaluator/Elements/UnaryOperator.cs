namespace Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Elements
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Elements.Literals;
    using Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Exceptions;
    using Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Interface;
    using Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Tokens;

    /// <summary>
    /// Unary Operator
    /// </summary>
    public abstract class UnaryOperator : GenericOperator
    {
        protected Element singleOperand;
        public Element SingleOperand { get { return this.singleOperand; } set { this.singleOperand = value; } }
        /// <summary>
        /// True by default so the operator is written before its operand; null checks set it false
        /// to follow the operand.
        /// </summary>
        protected bool isPostOperand = true;
        /// <summary>
        /// Initializes a new instance of the <see cref="UnaryOperator"/> class.
        /// </summary>
        /// <param name="operatorToken">The operator token.</param>
        protected UnaryOperator(OperatorToken operatorToken) : base(operatorToken) {}

        #region IGenericOperator Members
        /// <summary>
        /// Fills The operand of an unary operator
        /// </summary>
        /// <param name="arguments">The List arguments.</param>
        public override void FillArguments(Stack<Element> arguments)
        {
            // Pops exactly one element from the postfix stack.
            this.singleOperand = arguments.Pop();

            if(this.singleOperand != null)
            this.singleOperand.Parent = this;
        }
        #endregion

        #region IElement Members
        /// <summary>
        /// Prints this instance.
        /// </summary>
        public override void Print()
        {
            Console.Write("( ");
            Console.Write(this.token.ToString());
            this.singleOperand.Print();
            Console.Write(" )");
        }

        /// <summary>
        /// Gets the expression.
        /// </summary>
        /// <returns>The expression representation</returns>
        public override string GetExpression(bool useAlias)
        {
            // Both branches give the same text, so a unary operator is always parenthesized, root
            // or not.
            if (!this.IsRoot)
            { 
                if (this.isPostOperand)
                {
                    // No space between alias and operand, e.g. "( -x )".
                    return "( " + this.Alias + singleOperand.GetExpression(useAlias) + " )";
                }
                else
                {
                    return "( " + singleOperand.GetExpression(useAlias) + " " + this.Alias + " )";
                }
            }
            else
            {
                if (this.isPostOperand)
                {
                    return "( " + this.Alias + singleOperand.GetExpression(useAlias) + " )";
                }
                else
                {
                    return "( " + singleOperand.GetExpression(useAlias) + " " + this.Alias + " )";
                }
            }
        }

        /// <summary>
        /// Gets the expression.
        /// </summary>
        /// <param name="singleOperand">The single operand.</param>
        /// <param name="sAlias">The s alias.</param>
        /// <returns>The expression representation</returns>
        public static string GetExpression(Element singleOperand, bool useAlias, bool isPostOperand, string sAlias)
        {
            if (isPostOperand)
            {
                return "( " + sAlias + singleOperand.GetExpression(useAlias) + " )";
            }
            else
            {
                return "( " + singleOperand.GetExpression(useAlias) + " " + sAlias + " )";
            }
            
        }
        #endregion

        #region Object Methods
        /// <summary>
        /// Converts to string.
        /// </summary>
        /// <returns><see cref="Object"/> override</returns>
        public override string ToString()
        {
            // Throws if no operand was filled.
            return this.token + this.singleOperand.ToString();
        }
        #endregion

        public override Literal FindLiteralVariableValue(VariableLiteral variableLiteral)
        {
            // Unary operators never supply a literal for a variable.
            return null;
        }

        /// <summary> 
        /// Apply validation on left numeric operand
        /// </summary>
        protected void applyNumericOperandsValidation()
        {
            INumericElement leftNumericOperand = (this.singleOperand as INumericElement);
            //Left Operand has invalid datatype associated
            if(leftNumericOperand == null)
            {
                throw new InvalidDataTypeException(this, this.singleOperand);
            }
        }
    }
}
