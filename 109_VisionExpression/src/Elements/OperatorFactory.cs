/*
 * Builds operator elements and hands each the parser context, from which operators read their
 * alias text. CreateOperator maps a token's creation code to a concrete operator class. The other
 * three entry points make operators the parser puts in place of tokens itself: unary minus instead
 * of a subtraction token, and null tests instead of equality or inequality with a null literal.
 * Each method sets the context before returning, so every operator from here carries one.
 */
using System;
using Vision.Expression.Elements.Binary;
using Vision.Expression.Elements.Unary;
using Vision.Expression.Exceptions;
using Vision.Expression.Tokens;

namespace Vision.Expression.Elements
{
	public class OperatorFactory
	{
		public static GenericOperator CreateOperator(OperatorToken operatorToken, ExpressionParserContext context)
		{
			GenericOperator genericOperator = internalCreateOperator(operatorToken);
			genericOperator.Context = context;

			return genericOperator;
		}

		/// <summary>
		/// The object is a NegationOperator, which negates a number, whatever code its token
		/// carries. Its precedence of 1 is below the 5 given to the null tests, so under the
		/// parser's rule that a lower number binds tighter, negation is applied first.
		/// </summary>
		public static GenericOperator CreateNegationOperator(ExpressionParserContext context)
		{
			NegationOperator genericOperator = new NegationOperator(new OperatorToken(new Token(new Char[] { '-' }),1, (int)TokenCode.LOGICAL_NEGATION));
			genericOperator.Context = context;

			return genericOperator;
		}

		/// <summary>
		/// Both null tests get precedence 5, and their class is picked directly here rather than
		/// from the token's code.
		/// </summary>
		public static GenericOperator CreateIsNullOperator(ExpressionParserContext context)
		{
			IsNullOperator genericOperator = new IsNullOperator(new OperatorToken(new Token("is null"), 5, (int)TokenCode.IS_NULL));
			genericOperator.Context = context;
			return genericOperator;
		}

		public static GenericOperator CreateIsNotNullOperator(ExpressionParserContext context)
		{
			IsNotNullOperator genericOperator = new IsNotNullOperator(new OperatorToken(new Token("is not null"),5, (int)TokenCode.IS_NULL));
			genericOperator.Context = context;
			return genericOperator;
		}

		/// <summary>
		/// Any code without a case raises InvalidOperatorException naming the token.
		/// OPEN_PARENTHESIS yields a ParenthesisOperator, which the parser keeps on its operator
		/// stack as the marker that a group is open.
		/// </summary>
		private static GenericOperator internalCreateOperator(OperatorToken operatorToken)
		{
			int code = operatorToken.OperatorCreationCode;

            switch (code)
			{
				case (int)TokenCode.MULTIPLY_TOKEN:
					return new MultiplyOperator(operatorToken);
				case (int)TokenCode.DIVIDE_BY_TOKEN:
					return new DivideByOperator(operatorToken);
				case (int)TokenCode.ADD_TOKEN:
					return new AddOperator(operatorToken);
				case (int)TokenCode.SUBSTRACT_TOKEN:
					return new SubstractOperator(operatorToken);
				case (int)TokenCode.AND_OPERATOR:
					return new AndOperator(operatorToken);
				case (int)TokenCode.OR_OPERATOR:
					return new OrOperator(operatorToken);
				case (int)TokenCode.EQUALS_TO_OPERATOR:
					return new EqualsOperator(operatorToken);
				case (int)TokenCode.NOT_EQUALS_TO_OPERATOR:
					return new NotEqualsOperator(operatorToken);
				case (int)TokenCode.GREATER_THAN_OPERATOR:
					return new GreaterThanOperator(operatorToken);
				case (int)TokenCode.GREATER_OR_EQUALS_THAN_OPERATOR:
					return new GreaterOrEqualsThanOperator(operatorToken);
				case (int)TokenCode.LESS_THAN_OPERATOR:
					return new LessThanOperator(operatorToken);
				case (int)TokenCode.LESS_OR_EQUALS_THAN_OPERATOR:
					return new LessOrEqualsThanOperator(operatorToken);
				case (int)TokenCode.OPEN_PARENTHESIS:
					return new ParenthesisOperator(operatorToken);
				case (int)TokenCode.LOGICAL_NEGATION:
					return new LogicalNegationOperator(operatorToken);
				case (int)TokenCode.LIKE_OPERATOR:
					return new LikeOperator(operatorToken);
				case (int)TokenCode.IN_OPERATOR:
					return new InOperator(operatorToken);
				case (int)TokenCode.IS_NULL:
					return new IsNullOperator(operatorToken);
				case (int)TokenCode.IS_NOT_NULL:
					return new IsNotNullOperator(operatorToken);
			  default:
					throw new InvalidOperatorException(operatorToken);
			}
		}
	}
}
