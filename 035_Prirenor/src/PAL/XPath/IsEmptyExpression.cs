using PrireNor.PAL.XPath.Parser;
namespace PrireNor.PAL.XPath
{
    using System.Collections;

    /// <summary> 
    ///	Verify is a element is Empty.
    /// </summary>
    public class IsEmptyExpression : AbstractXPathExpression
    {
        #region Class variables

        private object _element;

        #endregion

        #region Constructors

        /// <summary>
        /// Xpath expression constructor
        /// </summary>
        /// <param name="element">Element that is evaluated</param>
        public IsEmptyExpression(object element)
        {
            this._element = element;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Counts only ICollection types; other enumerables are not treated as empty collections.
        /// </summary>
        private bool IsObjectAnEmptyCollection(object element)
        {
            var col = element as ICollection;
            return col != null && col.Count == 0;
        }



        #endregion

        #region Implements abstract methods

        /// <summary>
        /// Evaluate the expression
        /// </summary>
        /// <returns>true or false</returns>
        public override object eval()
        {

            bool result = false;

            // True for null, an empty collection, or a value whose ToString is empty. For example
            // "" is empty, but 0 is not, since it prints as "0".
            if (this._element == null || this.IsObjectAnEmptyCollection(this._element) ||
                string.IsNullOrEmpty(this._element.ToString())
                )
            {
                result = true;
            }

            return result;
        }
        #endregion
    }
}
