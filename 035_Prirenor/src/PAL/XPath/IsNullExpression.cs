using PrireNor.PAL.XPath.Parser;
namespace PrireNor.PAL.XPath
{

    /// <summary>
    /// 	Verify is a element is null.
    /// </summary>	
    public class IsNullExpression : AbstractXPathExpression
    {

        #region Class variables

        private object _element;

        #endregion

        #region Constructors

        /// <summary>
        /// Xpath expression constructor
        /// </summary>
        /// <param name="element">Element that is evaluated</param>
        public IsNullExpression(object element)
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

            // An empty ArrayList counts as null, but an empty string or other empty collection
            // does not.
            return (this._element == null) || (this._element is System.Collections.ArrayList && ((System.Collections.ArrayList)this._element).Count == 0);

        }
        #endregion
    }
}
