namespace Prirenor.Catalog.XPath
{
    /// <summary>
    /// Different styles for describing a rule
    /// </summary>
    public enum ContentStyle
    {
        /// <summary>
        /// Using the GUIDs 
        /// </summary>
        Indentifier,
        /// <summary>
        /// XPath based syntax
        /// </summary>
        XPath
    }
}
