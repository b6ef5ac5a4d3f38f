/*
 * Unary expression passing the operator name "is-null" and its single operand.
 */
namespace PrireNor.Render.JQuery.Validations.JsonParser
{
    class IsNullExpression : UnaryExpression
    {
        public IsNullExpression(object element1)
            : base("is-null", element1)
        {
        }
    }
}
