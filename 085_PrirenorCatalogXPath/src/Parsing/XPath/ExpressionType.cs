namespace Prirenor.Catalog.XPath.Parsing.XPath
{
    /// <summary>
    /// The type of expression to parse.
    /// </summary>
    public enum ExpressionType
    {
        /// <summary>
        /// An XPath expression.
        /// </summary>
        XPath,
        /// <summary>
        /// A boolean (true/false) condition expression.
        /// </summary>
        Condition,
    }
}
