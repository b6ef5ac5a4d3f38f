/*
 * Binary expression that emits the operator name "equals" for its xpath operand.
 */
namespace PrireNor.Render.JQuery.Validations.JsonParser
{
    class EqualsExpression : BinaryExpression
    {
        public EqualsExpression(object element1, object element2)
            : base("equals", element1, element2)
        {
        }
    }
}
