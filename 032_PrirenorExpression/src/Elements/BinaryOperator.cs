using System;
using System.Collections.Generic;
using System.Text;
using Prirenor.Expression.Elements.Literals;
using Prirenor.Expression.Exceptions;
using Prirenor.Expression.Interface;
using Prirenor.Expression.Tokens;
using Prirenor.Settings;

namespace Prirenor.Expression.Elements
{
	/// <summary>
	/// BinaryOperator
	/// Represents an operator which has two arguments: left and right
	/// </summary>
	public abstract class BinaryOperator : GenericOperator
	{
		// Constant Values
		private const string SQL_OPEN = "( ";
		private const string SQL_CLOSE = " )";
		private const string SQL_OPERATOR = " {0} ";

        // Elements.
        protected Element leftOperand;
        protected Element rightOperand;

		public Element LeftOperand
		{
			get { return leftOperand; }
			set { leftOperand = value; }
		}

		public Element RightOperand
		{
			get { return rightOperand; }
			set { rightOperand = value; }
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="token">Token which represents the operator</param>
		public BinaryOperator(OperatorToken token) : base(token) {}

		/// <summary>
		/// Operands are popped in reverse order: the right one was pushed last. Both are
		/// re-parented to this operator.
		/// </summary>
		public override void FillArguments(Stack<Element> arguments)
		{
			this.rightOperand = arguments.Pop();
			this.leftOperand = arguments.Pop();
			if (leftOperand != null)
                leftOperand.Parent = this;
			if (rightOperand != null)
                rightOperand.Parent = this;
		}

        /// <summary>
        /// Print
        /// </summary>
        public override void Print()
        {
            Console.Write(SQL_OPEN);
            this.leftOperand.Print();
            Console.Write(this.token.ToString());
            this.rightOperand.Print();
            Console.Write(SQL_CLOSE);
        }

		/// <summary>
		/// Returns the String version of the expression
		/// </summary>
		public override string GetExpression(bool useAlias)
        {
			return SQL_OPEN + this.leftOperand.GetExpression(useAlias)
                   + " " + Alias + " " + this.rightOperand.GetExpression(useAlias) + SQL_CLOSE;
		}

		/// <summary>
		/// Returns a String version of the expression
		/// </summary>
		/// <returns>Expression in string</returns>
		public override String ToString()
		{
			return ((this.leftOperand == null)?"":this.leftOperand.ToString()) +
				((this.token == null) ? "" : this.token.ToString()) + 
				((this.rightOperand == null) ? "" : this.rightOperand.ToString());
		}

		/// <summary>
		/// Returns the operand facing the given variable only when the variable is a direct child
		/// of this node; nested operators are not searched.
		/// </summary>
		public override Literal FindLiteralVariableValue(VariableLiteral variableLiteral)
		{
			if (this.leftOperand == variableLiteral)
				return this.rightOperand as Literal;
			
			if (this.rightOperand == variableLiteral)
				return this.leftOperand as Literal;
			
			return null;
		}

		/// <summary>
		/// Returns null when the matched value is the null literal and "" when nothing is found; a
		/// null from a nested search is passed up as a real null-literal match.
		/// </summary>
		public override string GetLiteralValue(VariableLiteral variableLiteral, bool unquoted = false)
        {
			if (this.leftOperand == variableLiteral)
				return GetLiteralValueForLeaf(this.rightOperand, unquoted);
			
			if (this.rightOperand == variableLiteral)
				return GetLiteralValueForLeaf(this.leftOperand, unquoted);

			// The left side is searched through any operator, the right side only through binary
			// operators.
			if (this.leftOperand is GenericOperator) {
				string leftLiteralValue = this.leftOperand.GetLiteralValue(variableLiteral, unquoted);
				if (leftLiteralValue == null || leftLiteralValue.Length > 0)
					return leftLiteralValue;
			}

			if (this.rightOperand is BinaryOperator) {
				string rightLiteralValue = this.rightOperand.GetLiteralValue(variableLiteral, unquoted);
				if (rightLiteralValue == null || rightLiteralValue.Length > 0)
					return rightLiteralValue;
			}
				
			return "";
		}

        /// <summary>
        /// Gets the literal value for leaf.
        /// </summary>
        /// <returns>The literal value for leaf.</returns>
        /// <param name="element">Element.</param>
        /// <param name="unquoted">If set to <c>true</c> unquoted.</param>
		private string GetLiteralValueForLeaf(Element element, bool unquoted = false) {
			// A NullLiteral maps to null so callers can tell a null literal apart from an empty
			// string.
			if (element is NullLiteral)
				return null;
			
			if (!unquoted)
				return element.ToString();
			
			return UnquoteString(element.ToString());
		}

		/// <summary>
		/// With isBetweenAnd set, the parentheses are left out so BETWEEN x AND y stays one SQL
		/// clause.
		/// </summary>
		public override void BuildSQLExpression(StringBuilder sbSQL, bool isBetweenAnd = false)
        {
			if (!isBetweenAnd)
				sbSQL.Append(SQL_OPEN);

			this.leftOperand.BuildSQLExpression(sbSQL);

			sbSQL.AppendFormat(SQL_OPERATOR, SQLToken);

			// When the left operand's SQL token is BETWEEN, the right-hand AND node writes without
			// its own parentheses.
			this.rightOperand.BuildSQLExpression(sbSQL, 
                this.leftOperand.SQLToken == "BETWEEN");

			if (!isBetweenAnd)
				sbSQL.Append(SQL_CLOSE);
		}
			
        /// <summary>
        /// Applies the numeric operand validation.
        /// </summary>
		protected void applyNumericOperandsValidation()
		{
            if (!(this.leftOperand is INumericElement))
            {
                throw new InvalidDataTypeException(this, this.leftOperand);
            }

            if (!(this.rightOperand is INumericElement))
            {
                throw new InvalidDataTypeException(this, this.rightOperand);
            }
		}
		
        /// <summary>
        /// Validates the both arguments date time null.
        /// </summary>
        /// <returns><c>true</c>, if both arguments date time null was validateed, <c>false</c> otherwise.</returns>
		protected bool validateBothArgumentsDateTimeNotNull()
		{
			VariableLiteral left = this.leftOperand as VariableLiteral;

			if (left != null && left.InternalValue == null)
			{
				return false;
			}

			VariableLiteral right = this.rightOperand as VariableLiteral;

			if (right != null && right.InternalValue == null)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Validates the date time and null arguments.
		/// </summary>
		/// <returns><c>true</c>, if date time and null arguments was validateed, <c>false</c> otherwise.</returns>
        /// <param name="leftOperand">Left operand.</param>
        /// <param name="rightOperand">Right operand.</param>
        protected static bool validateDateTimeAndNullArguments(Element leftOperand, Element rightOperand)
		{
			IDateTimeElement leftDateTime = leftOperand as IDateTimeElement;
			IDateTimeElement rightDateTime = rightOperand as IDateTimeElement;

			if (leftDateTime.IsDate() && rightOperand is VariableLiteral
				&& (rightOperand as VariableLiteral).InternalValue == null)
			{
				return true;
			}

			if (rightDateTime.IsDate() && leftOperand is VariableLiteral
				&& (leftOperand as VariableLiteral).InternalValue == null)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Verify if its needed to resolve numeric operation
		/// </summary>
		protected virtual bool canResolveNumeric()
		{
            return canResolveNumeric(this.leftOperand, this.rightOperand);
		}

		/// <summary>
		/// Verify if its needed to resolve numeric operation
		/// </summary>
        /// <param name="leftOperand">Left operand.</param>
        /// <param name="rightOperand">Right operand.</param>
		protected static bool canResolveNumeric(Element leftOperand, Element rightOperand)
		{
			INumericElement left = leftOperand as INumericElement;
			INumericElement right = rightOperand as INumericElement;

			if (left != null && right != null)
			{
				if (left.IsNumeric() && right.IsNumeric())
				{
					if (leftOperand is VariableLiteral || rightOperand is VariableLiteral)
						return true;
				}
			}

			return false;
		}

        /// <summary>
        /// Verify if its needed to resolve date time operation
        /// </summary>
        protected virtual bool canResolveDateTime()
        {
            return canResolveDateTime(this.leftOperand, this.rightOperand);
        }

        /// <summary>
        /// Verify if its needed to resolve date time operation
        /// </summary>
        /// <param name="leftOperand">Left operand.</param>
        /// <param name="rightOperand">Right operand.</param>
        protected static bool canResolveDateTime(Element leftOperand, Element rightOperand)
        {
            IDateTimeElement left = leftOperand as IDateTimeElement;
            IDateTimeElement right = rightOperand as IDateTimeElement;

            if (left != null && right != null)
            {
                if (left.IsDate() && right.IsDate()) 
                {
                    if (leftOperand is VariableLiteral || rightOperand is VariableLiteral)
                        return true;
                }
                else
                {
                    if (validateDateTimeAndNullArguments(leftOperand, rightOperand))
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Verify if its needed to resolve boolean operation (true, false values)
        /// </summary>
        protected virtual bool canResolveBoolean()
		{
            return canResolveBoolean(this.leftOperand, this.rightOperand);
		}

		/// <summary>
		/// Verify if its needed to resolve boolean operation (true, false values)
		/// </summary>
        /// <param name="leftOperand">Left operand.</param>
        /// <param name="rightOperand">Right operand.</param>
        protected static bool canResolveBoolean(Element leftOperand, Element rightOperand)
		{
            bool canResolveBoolean;

            if ((leftOperand is IBooleanElement && rightOperand is IBooleanElement) ||
                (leftOperand is IBooleanElement && rightOperand is INumericElement) ||
                (leftOperand is INumericElement && rightOperand is IBooleanElement))
            {
                canResolveBoolean = leftOperand is VariableLiteral || rightOperand is VariableLiteral;

                var leftVariableLiteral = leftOperand as VariableLiteral;
                if (leftVariableLiteral != null)
                {
                    canResolveBoolean = canResolveBoolean && leftVariableLiteral.MayBeBoolean();
                }

                var rightVariableLiteral = rightOperand as VariableLiteral;
                if (rightVariableLiteral != null)
                {
                    canResolveBoolean = canResolveBoolean && rightVariableLiteral.MayBeBoolean();
                }

                if (leftOperand is INumericElement && leftVariableLiteral == null)
                {
                    canResolveBoolean = canResolveBoolean && ((INumericElement)leftOperand).MayBeBoolean();
                }

                if (rightOperand is INumericElement && rightVariableLiteral == null)
                {
                    canResolveBoolean = canResolveBoolean && ((INumericElement)rightOperand).MayBeBoolean();
                }
            }
            else
            {
                canResolveBoolean = false;
            }
				
			return canResolveBoolean;
		}

        /// <summary>
        /// Verify if it is a collection operation
        /// </summary>
        /// <param name="operand">Operand.</param>
        protected static bool OperandIsCollection(Element operand)
        {
            bool isCollectionOp = false;

            // A string literal is never a collection; only an XPath variable holding an ArrayList
            // is one.
            if (operand is StringLiteral)
                isCollectionOp = false;
            else if (operand is XPathVariableLiteral && ((VariableLiteral)operand).InternalValue is System.Collections.ArrayList)
                isCollectionOp = true;

            return isCollectionOp;
        }

        /// <summary>
        /// Resolve a collection
        /// </summary>
        /// <param name="collectionOperand">Collection operand.</param>
        /// <param name="literalOperand">Literal operand.</param>
        protected static bool ResolveCollection(Element collectionOperand, Element literalOperand)
        {
            bool isInCollection = false;
            var aList = ((VariableLiteral)collectionOperand).InternalValue as System.Collections.ArrayList;
            for (int i = 0; i < aList.Count; i++)
            {
                if (aList[i].Equals(literalOperand.Resolve().ToString()))
                {
                    isInCollection = true;
                    break;
                }
            }

            return isInCollection;
        }

        /// <summary>
        /// Determines whether database sensitive definition is enabled in XPath VariableLiteral
        /// </summary>
        /// <returns><c>true</c> if [is database sensitive definition is enabled in XPath VariableLiteral]; otherwise, <c>false</c>.</returns>
        protected static bool IsCaseInsensitiveDefinitionInXPaths()
        {
            bool enable = CSettingsFactory.GetValue<bool>("UseDatabaseSensitiveDefinitionInXPaths", false);
            if (enable)
                enable = true;

            return enable;
        }
	}
}
