using PrireNor.PAL.XPath.Parser;
namespace PrireNor.PAL.XPath
{
    using System;

    /// <summary>
    /// 	Verify is a element is true
    /// </summary>
    public class IsTrueExpression : AbstractXPathExpression
    {
        #region Class variables

        private object _element;

        #endregion

        #region Constructors

        /// <summary>
        /// Xpath expression constructor
        /// </summary>
        /// <param name="element">Element that is evaluated</param>
        public IsTrueExpression(object element)
        {
            this._element = element;
        }

        #endregion

        #region Implements abstract methods

        /// <summary>
        /// Evaluate the expression
        /// </summary>
        /// <returns>true or false</returns>
        public override object eval()
        {
            // Convert.ToBoolean maps null to false and non-zero numbers to true, reads
            // "true"/"false" in any case, and throws FormatException for other text.
            return Convert.ToBoolean(this._element);
        }

        #endregion
    }
}
