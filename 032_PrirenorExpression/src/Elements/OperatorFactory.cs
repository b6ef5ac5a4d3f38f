/*
 * Turns operator tokens into concrete GenericOperator instances and gives each one the parser
 * context. CreateOperator dispatches on the token's OperatorCreationCode, while the three helper
 * methods build their own fixed token for negation, is null and is not null, so those operators
 * can be produced without a tokenized operator.
 */
using Prirenor.Expression.Elements.Binary;
using Prirenor.Expression.Elements.Unary;
using Prirenor.Expression.Exceptions;
using Prirenor.Expression.Tokens;

namespace Prirenor.Expression.Elements
{
	/// <summary>
	/// OperatorFactory
	/// </summary>
	public class OperatorFactory
	{
		/// <summary>
		/// Creates a new operator
		/// </summary>
		/// <param name="operatorToken">Operator token</param>
		/// <returns>Operator</returns>
		public static GenericOperator CreateOperator(OperatorToken operatorToken, ExpressionParserContext context)
		{
			// Context is set after the switch returns, so operator constructors run with no
			// context.
			GenericOperator createdOperator = internalCreateOperator (operatorToken);
			createdOperator.Context = context;
			return createdOperator;
		}

		public static GenericOperator CreateNegationOperator (ExpressionParserContext context)
		{
			// The token is built here from a one-char '-' array rather than taken from the
			// tokenizer; the object initializer sets Context before the operator is returned.
			return new NegationOperator(new OperatorToken(new Token(new char[]{'-'}), 1, 14))
			{
				Context = context
			};
		}

		public static GenericOperator CreateIsNullOperator (ExpressionParserContext context)
		{
			// These instances carry the text "is null" as their token, which Element.GetAlias also
			// uses as the alias unless one is set.
			return new IsNullOperator(new OperatorToken(new Token("is null"), 5, 17))
			{
				Context = context
			};
		}

		public static GenericOperator CreateIsNotNullOperator (ExpressionParserContext context)
		{
			return new IsNotNullOperator(new OperatorToken(new Token("is not null"), 5, 17))
			{
				Context = context
			};
		}
		
		/// <summary>
		/// Creats an operator
		/// </summary>
		/// <param name="operatorToken">Operator token</param>
		/// <returns>Operator</returns>
		private static GenericOperator internalCreateOperator(OperatorToken operatorToken)
		{
			// Each code maps to exactly one class; codes 17 and 18 produce the same IsNullOperator
			// and IsNotNullOperator types that the helper methods create directly.
			switch (operatorToken.OperatorCreationCode)
			{
				case 1:
					return new MultiplyOperator(operatorToken);
				case 2:
					return new DivideByOperator(operatorToken);
				case 3:
					return new AddOperator(operatorToken);
				case 4:
					return new SubstractOperator(operatorToken);
				case 5:
					return new AndOperator(operatorToken);
				case 6:
					return new OrOperator(operatorToken);
				case 7:
					return new EqualsOperator(operatorToken);
				case 8:
					return new NotEqualsOperator(operatorToken);
				case 9:
					return new GreaterThanOperator(operatorToken);
				case 10:
					return new GreaterOrEqualsThanOperator(operatorToken);
				case 11:
					return new LessThanOperator(operatorToken);
				case 12:
					return new LessOrEqualsThanOperator(operatorToken);
				case 13:
					return new ParenthesisOperator(operatorToken);
				case 14:
					return new LogicalNegationOperator(operatorToken);
				case 15:
					return new LikeOperator(operatorToken);
				case 16:
					return new InOperator(operatorToken);
				case 17:
					return new IsNullOperator(operatorToken);
				case 18:
					return new IsNotNullOperator(operatorToken);
				case 19:
					return new IsEmptyOperator(operatorToken);
				case 20:
					return new IsNotEmptyOperator(operatorToken);
				case 21:
					return new NotLikeOperator(operatorToken);
				case 22:
					return new NotInOperator(operatorToken);
				case 23:
					return new BetweenOperator(operatorToken);
				// Any code outside 1 to 23 throws InvalidOperatorException, so a new operator
				// class needs both a code and a case here.
				default:
					throw new InvalidOperatorException(operatorToken);
			}
		}
	}
}
