namespace Prirenor.Metadata
{
    /// <summary>
    /// How much of a metadata object the manager loads.
    /// </summary>
    public enum LoadType
    {
        /// <summary>The object with its related objects.</summary>
        FullLoad,

        /// <summary>The object alone.</summary>
        NoRelations,

        /// <summary>The object with its child objects.</summary>
        Child,

        /// <summary>The object with its field set (072's user properties).</summary>
        FieldSet,

        /// <summary>The object as an entity (072's entity values).</summary>
        Entity
    }
}
