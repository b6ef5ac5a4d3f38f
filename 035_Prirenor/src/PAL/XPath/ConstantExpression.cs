using PrireNor.PAL.XPath;
using PrireNor.PAL.XPath.Parser;

namespace PrireNor.PAL.XPath
{
    /// <summary>
    /// Constant Expression used in the parser
    /// </summary>
    public class ConstantExpression : AbstractXPathExpression
    {
        private object value;

        /// <summary>
        /// Constructor for our constant expression
        /// </summary>
        /// <param name="value">A Constant (i.e "Prueba", 0, 1)</param>
        public ConstantExpression(object value)
        {
            string valueStr = value as string;
            if (valueStr != null)
            {
                // Strings are unquoted once here, so eval returns the stored value without further
                // work.
                this.value = XPathUtil.UnquoteString(valueStr);
            }
            else
            {
                this.value = value;
            }
        }

        /// <summary>
        /// Evaluates the constant expression
        /// </summary>
        public override object eval()
        {
            return value;
        }
    }
}
