/*
 * Read-only holder that marks a value as a constant operator. The value is set once by the
 * constructor and exposed through ConstantOperator.
 */
namespace PrireNor.Render.JQuery.Validations.JsonParser
{
    class ConstantOperatorValue
    {
        private object constantOperator;
        public object ConstantOperator {
            get 
            { 
                return constantOperator;
            }
        }

        public ConstantOperatorValue(object constantOperator)
        {
            this.constantOperator = constantOperator;
        }
    }
}
