namespace Prirenor.Catalog.XPath
{
    /// <summary>
    /// Specifies the rule browsing method for finding a target from the source rule
    /// </summary>
    public enum ReferenceBrowsingMethod
    {
        /// <summary>
        /// Find a rule in a static structure at design time
        /// </summary>
        Static = 1,
        /// <summary>
        /// Find a rule in a contextualized structure at run time
        /// </summary>
        Dynamic = 2
    }
}
