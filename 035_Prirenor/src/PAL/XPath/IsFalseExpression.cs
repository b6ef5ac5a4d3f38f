using PrireNor.PAL.XPath.Parser;
namespace PrireNor.PAL.XPath
{

    /// <summary>
    /// 	Verify is a element is false
    /// </summary>
    class IsFalseExpression : AbstractXPathExpression
    {
        #region Class variables

        private object _element;

        #endregion

        #region Constructors

        /// <summary>
        /// Xpath expression constructor
        /// </summary>
        /// <param name="element">Element that is evaluated</param>
        public IsFalseExpression(object element)
        {
            _element = element;
        }

        #endregion

        #region Implements abstract methods

        /// <summary>
        /// Evaluate the expression
        /// </summary>
        /// <returns>true or false</returns>
        public override object eval()
        {
            // Null gives true, because Convert.ToBoolean maps null to false. Unparseable text
            // throws just as in IsTrueExpression.
            return !System.Convert.ToBoolean(this._element);
        }

        #endregion
    }
}
