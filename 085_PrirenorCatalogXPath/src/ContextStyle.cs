namespace Prirenor.Catalog.XPath
{
    /// <summary>
    /// Different styles for describing a rule context
    /// </summary>
    public enum ContextStyle
    {
        /// <summary>
        /// Using the GUIDs 
        /// </summary>
        Identifier,
        /// <summary>
        /// XPath based syntax : /BA_Namespace.Entity[Filter]/BA_Namespace2.Entity2[BA_Namespace.Entity.BA_Namespace2.Entity2 = 1]
        /// </summary>
        XPath
    }
}
