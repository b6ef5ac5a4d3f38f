/*
 * Unary expression passing the operator name "is-true" and its single operand.
 */
namespace PrireNor.Render.JQuery.Validations.JsonParser
{
    class IsTrueExpression : UnaryExpression
    {
        public IsTrueExpression(object element1)
            : base("is-true", element1)
        {
        }
    }
}
