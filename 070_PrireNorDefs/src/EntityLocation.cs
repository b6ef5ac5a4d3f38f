namespace PrireNor.Defs
{
    /// <summary>
    /// Enumerator that indicates Entity type
    /// </summary>
    public enum EntityLocation
    {
        /// <summary>
        /// Normal entities created in PrireNor that need workitem to use (Case Attributes, Work Item Attributes, Repeating Group)
        /// </summary>
        NormalEntity,

        /// <summary>
        /// Entities that have a table independent and can use references
        /// </summary>
        OpenEntity,

        /// <summary>
        /// External entities that can be referenced, but not modified, and can be used with references and lists from BPM
        /// </summary>
        ClosedEntity
    }
}
