/*
 * Mutable holder for one path string, produced when an XpathExpression is evaluated and required
 * by UnaryExpression, which copies Xpath into its JSON output.
 */
namespace PrireNor.Render.JQuery.Validations.JsonParser
{
    public class XPathValue
    {
        private string xpath;
        #region Constructor
        public XPathValue(string xpath)
        {
            this.xpath = xpath;
        }
        #endregion

        #region Properties
        public string Xpath
        {
            get { return xpath; }
            // The setter allows the path to be replaced after construction.
            set { xpath = value; }
        }

        #endregion
    }
}
