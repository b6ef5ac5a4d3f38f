/*
 * Base for operators that take one operand, providing tree linking, text rendering and SQL output
 * for its subclasses. FillArguments pops the operand from the parser's stack and sets its Parent
 * back-reference; Print, GetExpression, ToString and BuildSQLExpression then walk into that
 * operand, so it must be set first, through FillArguments or SingleOperand.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Prirenor.Expression.Elements.Literals;
using Prirenor.Expression.Interface;
using Prirenor.Expression.Tokens;

namespace Prirenor.Expression.Elements
{
    /// <summary>
    /// UnaryOperator
    /// Represents an operator which has one arguments: SingleOperand
    /// </summary>
    public abstract class UnaryOperator : GenericOperator
    {
        // Constant Values
        private const string SQL_OPEN = "( ";
        private const string SQL_CLOSE = " )";
        private const string SQL_OPERATOR = " {0} ";

        // Elements.
        protected Element singleOperand;

        public Element SingleOperand
        {
            get { return singleOperand; }
            set { singleOperand = value; }
        }

        /// <summary>
        /// When true the alias comes before the operand, as in "( -x )"; when false it follows, as
        /// in "( x is null )"; only GetExpression reads this flag.
        /// </summary>
        protected bool isPostOperand = true;


        protected UnaryOperator(OperatorToken operatorToken) : base(operatorToken) {}

        #region Methods

        public override void FillArguments(Stack<Element> arguments)
        {
            // Only the top stack element is consumed, and the child's Parent is pointed back at
            // this operator.
            singleOperand = arguments.Pop();
            if (singleOperand != null)
                singleOperand.Parent = this;
        }

        public override void Print()
        {
            Console.Write(SQL_OPEN);
            Console.Write(token.ToString());
            singleOperand.Print();
            Console.Write(SQL_CLOSE);
        }

        public override string GetExpression(bool useAlias)
        {
            if (isPostOperand)
                return SQL_OPEN + Alias + singleOperand.GetExpression(useAlias) + SQL_CLOSE;
            else
                return SQL_OPEN + singleOperand.GetExpression(useAlias) + " " + Alias + SQL_CLOSE;
        }

        public static string GetExpression(Element singleOperand, bool useAlias, bool isPostOperand, string sAlias)
        {
            if (isPostOperand)
                return SQL_OPEN + sAlias + singleOperand.GetExpression(useAlias) + SQL_CLOSE;
            else
                return SQL_OPEN + singleOperand.GetExpression(useAlias) + " " + sAlias + SQL_CLOSE;
        }

        public override String ToString()
        {
            return ((token == null) ? "" : token.ToString()) + singleOperand.ToString();
        }

        /// <summary>
        /// Always null: there is no sibling operand here to supply a value for the variable, as
        /// there is in a binary comparison.
        /// </summary>
        public override Literal FindLiteralVariableValue(VariableLiteral variableLiteral)
        {
            return null;
        }

        public override void BuildSQLExpression(StringBuilder sbSQL, bool isBetweenAnd = false)
        {
            // The SQL form always puts SQLToken before the operand, whatever isPostOperand holds.
            sbSQL.Append(SQL_OPEN);

            sbSQL.AppendFormat(SQL_OPERATOR, this.SQLToken);

            this.singleOperand.BuildSQLExpression(sbSQL);

            sbSQL.Append(SQL_CLOSE);
        }

        protected void applyNumericOperandsValidation()
        {
            if (!(singleOperand is INumericElement))
            {
                throw new Exceptions.InvalidDataTypeException(this, singleOperand);
            }
        }
        #endregion
    }
}
