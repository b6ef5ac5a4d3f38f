namespace Prirenor.BusinessEntities.Mapping
{
    /// <summary>
    /// Defines a table (single object) type
    /// </summary>
    public enum TableType
    {
        /// <summary>
        /// Unknown value
        /// </summary>
        None = 0,

        /// <summary>
        /// Represents the main node in the tree
        /// </summary>
        Main = 1,

        /// <summary>
        /// Represents the target object map
        /// </summary>
        Destiny = 2,

        /// <summary>
        /// Represents the source object map
        /// </summary>
        Source = 3,

        /// <summary>
        /// Represents a function node
        /// </summary>
        Function = 4,
        /// <summary>
        /// Represents a user-defined named node
        /// </summary>
        Custom = 5,

        // Used by the entity manager's XSD generator.
        ColumnOrArgument = 6
    }
}
