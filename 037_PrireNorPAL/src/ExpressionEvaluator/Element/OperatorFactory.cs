/*
 * Turns an operator token into its element object. It looks up the token's hash code in a shared
 * static OperatorTokenArray, and the matched entry's creation code selects the class. A token with
 * no entry, or a code outside 1 to 15, raises an invalid-operator exception naming the original
 * token.
 */
using PrireNor.PAL.ExpressionEvaluator.Element.BinaryOperators;
using PrireNor.PAL.ExpressionEvaluator.Element.UnaryOperators;
using PrireNor.PAL.ExpressionEvaluator.Exception;
using PrireNor.PAL.ExpressionEvaluator.Token;
using PrireNor.PAL.ExpressionEvaluator.Util;

namespace PrireNor.PAL.ExpressionEvaluator.Element
{
    public class OperatorFactory
    {
        private static OperatorTokenArray opTokenArray = new OperatorTokenArray();

        public static GenericOperator createOperator(Token.Token token)
        {
            OperatorToken t = (OperatorToken) opTokenArray.get(token.getTokenHashCode());
            if (t == null)
            {
                throw new ExpressionEvaluatorInvalidOperatorException(token);
            }

            // The element is built from the table entry rather than the parsed token, so
            // precedence and the symbol printed come from the table.
            switch (t.getOperatorCreationCode())
            {
                case 1: return new MultiplyOperator(t);
                case 2: return new DivideByOperator(t);
                case 3: return new AddOperator(t);
                case 4: return new SubstractOperator(t);
                case 5: return new AndOperator(t);
                case 6: return new OrOperator(t);
                case 7: return new EqualsOperator(t);
                case 8: return new NotEqualsOperator(t);
                case 9: return new GreaterThanOperator(t);
                case 10: return new GreaterOrEqualsThanOperator(t);
                case 11: return new LessThanOperator(t);
                case 12: return new LessOrEqualsThanOperator(t);
                case 13: return new ParenthesisOperator(t);
                case 14: return new LogicalNegationOperator(t);
                case 15: return new LikeOperator(t);
                default: throw new ExpressionEvaluatorInvalidOperatorException(token);
            }
        }

        public static GenericOperator createNegationOperator()
        {
            // createOperator has no case for NegationOperator, so unary minus is available only
            // here; it wraps a fresh '-' token in its own OperatorToken.
            return new NegationOperator(new OperatorToken(new Token.Token(new char[] {'-'}), 1, 15));
        }
    }
}
