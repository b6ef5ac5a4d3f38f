/*
 * Unary expression built with the operator name "is-not-null" for its single operand.
 */
namespace PrireNor.Render.JQuery.Validations.JsonParser
{
    class IsNotNullExpression : UnaryExpression
    {
        public IsNotNullExpression(object element1)
            : base("is-not-null", element1)
        {
        }
    }
}
