namespace PrireNor.WFES.Query.Engine
{
    internal class FilterParameter
    {
        /// <summary>
        /// XPath of the business object's attribute
        /// </summary>
        public string XPathFilter;
    }
}
