/*
 * Unary expression that hands the operator name "is-empty" and its single operand to
 * UnaryExpression.
 */
namespace PrireNor.Render.JQuery.Validations.JsonParser
{
    class IsEmptyExpression : UnaryExpression
    {
        public IsEmptyExpression(object element1)
            : base("is-empty", element1)
        {
        }
    }
}
