using PrireNor.PAL.XPath.Parser;

namespace Prirenor.Catalog.XPath.Parsing.XPath
{
    /// <summary>
    /// Page expression
    /// </summary>
    public class PageExpression : AbstractXPathExpression
    {
        private string pageindex;
        private string pagesize;
        private string obj1;

        /// <summary>
        /// Initializes a new instance of the <see cref="PageExpression"/> class.
        /// </summary>
        /// <param name="pageObj1">The obj1.</param>
        /// <param name="pageIndex">Page Index.</param>
        /// <param name="pageSize">Size page.</param>
        public PageExpression(object pageObj1, int pageIndex, int pageSize)
        {
            // A null first argument throws NullReferenceException here, at construction time.
            obj1 = pageObj1.ToString();
            // These use the current culture, unlike the factory's invariant conversions.
            pageindex = pageIndex.ToString();
            pagesize = pageSize.ToString();
        }

        /// <summary>
        /// Evaluates this instance.
        /// </summary>
        /// <returns>resultado</returns>
        public override object eval()
        {
            // The arguments are joined by commas: "x", 2, 10 renders "page(x,2,10)".
            return "page(" + obj1.ToString() + "," + pageindex + "," + pagesize + ")";
        }
    }
}
