/*
 * Base for operators that take one operand. The parser calls FillArguments to take that operand
 * from the top of its argument stack and make this operator its parent. isPostOperand decides on
 * which side of the operand the alias is written when the tree is rendered back to text.
 */
using System;
using System.Collections.Generic;
using Vision.Expression.Exceptions;
using Vision.Expression.Interface;
using Vision.Expression.Tokens;

namespace Vision.Expression.Elements
{
	public abstract class UnaryOperator : GenericOperator
	{
		protected Element singleOperand;
		public Element SingleOperand
		{
			get { return singleOperand; }
			set { singleOperand = value; }
		}

		protected bool isPostOperand = true;

		protected UnaryOperator(OperatorToken operatorToken) : base(operatorToken)
		{
		}

		/// <summary>
		/// Pops exactly one element; on an empty stack Pop throws InvalidOperationException, which
		/// ParseExpression reports as a generic ExpressionParserException.
		/// </summary>
		public override void FillArguments(Stack<Element> arguments)
		{
			singleOperand = arguments.Pop();
			if (singleOperand != null)
			{
				singleOperand.Parent = this;
			}
		}

		public override void Print()
		{
			Console.Write("( ");
			Console.Write(token.ToString());
			singleOperand.Print();
			Console.Write(" )");
		}

		/// <summary>
		/// True puts Alias before the operand, as in "( -x )"; false puts it after with a space, as
		/// the null tests do. The static overload builds the same text from separate parts.
		/// </summary>
		public override string GetExpression(bool useAlias)
		{
			if (isPostOperand)
			{
				return "( " + Alias + singleOperand.GetExpression(useAlias) + " )";
			}
			else
			{
				return "( " + singleOperand.GetExpression(useAlias) + " " + Alias + " )";
			}
		}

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

		public override string ToString()
		{
			return token.ToString() + singleOperand.ToString();
		}

		public override Literal FindLiteralVariableValue(Literals.VariableLiteral variableLiteral)
		{
			return null;
		}

		protected void applyNumericOperandsValidation()
		{
			if (!(singleOperand is INumericElement))
			{
				throw new InvalidDataTypeException(this, singleOperand);
			}
		}
	}
}
