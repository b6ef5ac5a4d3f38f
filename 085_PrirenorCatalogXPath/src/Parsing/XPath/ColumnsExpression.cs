using PrireNor.PAL.XPath.Parser;
using System.Collections;

namespace Prirenor.Catalog.XPath.Parsing.XPath
{
    /// <summary>
    /// Column Expression Class
    /// </summary>
    public class ColumnsExpression : AbstractXPathExpression
    {
        #region Variables
        /// <summary>
        /// array list
        /// </summary>
        private ArrayList arraylist;

        /// <summary>
        /// Columns text
        /// </summary>
        private object columnstext = string.Empty;
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ColumnsExpression"/> class.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="array">The array.</param>
        public ColumnsExpression(object text, ArrayList array)
        {
            // The text is stored as an object and concatenated as is, so a null text renders as
            // "columns()".
            columnstext = text;
            // The list is kept but never read by eval, so changing it has no effect on the
            // rendered text.
            arraylist = array;
        }

        #endregion

        #region AbstractXpathExpression

        /// <summary>
        /// Evaluates this instance.
        /// </summary>
        /// <returns>resultado</returns>
        public override object eval()
        {
            // Only the column text appears in the output; for text "a,b" the result is
            // "columns(a,b)".
            return "columns(" + columnstext + ")";
        }

        #endregion
    }
}
