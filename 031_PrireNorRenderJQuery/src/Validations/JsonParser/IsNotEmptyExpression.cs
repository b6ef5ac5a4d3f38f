/*
 * Unary expression built with the operator name "is-not-empty" for its single operand.
 */
namespace PrireNor.Render.JQuery.Validations.JsonParser
{
    class IsNotEmptyExpression : UnaryExpression
    {
        public IsNotEmptyExpression(object element1)
            : base("is-not-empty", element1)
        {
        }
    }
}
