namespace PrireNor.Defs
{
    /// <summary>
    /// Defines the relationship types
    /// </summary>
    public enum RelationShipType
    {
        /// <summary>
        /// Single-Single Relationship Type
        /// </summary>
        Single_Single = 0,
        /// <summary>
        /// Related Entity Relationship Type
        /// </summary>
        Related_Entity = 1,
        /// <summary>
        /// Single-Multiple Relationship Type
        /// </summary>
        Single_Multiple = 2,
        /// <summary>
        /// Multiple-Multiple Relationship Type
        /// </summary>
        Multiple_Multiple = 3
    }
}
