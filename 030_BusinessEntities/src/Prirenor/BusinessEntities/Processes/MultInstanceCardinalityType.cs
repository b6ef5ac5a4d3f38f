namespace Prirenor.BusinessEntities.Processes
{
    /// <summary>
    /// Defines how get the number of element to run
    /// </summary>
    public enum MultInstanceCardinalityType
    {
        /// <summary>
        /// Get the number of element from a 
        /// fixed number variable
        /// </summary>
        Integer = 2,

        /// <summary>
        /// Get the number of element from an XPath definition
        /// </summary>
        XPath = 3,

        /// <summary>
        /// Get the number of element from a collection
        /// </summary>
        CollectionDriven = 1
    }
}
