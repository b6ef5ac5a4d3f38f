/*
 * Constant expression whose eval wraps its value in a ConstantOperatorValue, so callers can tell
 * an operator constant from a plain one.
 */
namespace PrireNor.Render.JQuery.Validations.JsonParser
{
    internal class ConstantOperator : ConstantExpression
    {
        private object value;

        public ConstantOperator(object value) : base(value)
        {
            this.value = value; 
        }

        public override object eval()
        {
            return new ConstantOperatorValue(value);
        }
    }
}
