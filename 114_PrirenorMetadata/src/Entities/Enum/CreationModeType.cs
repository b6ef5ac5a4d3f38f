namespace Prirenor.Metadata.Entities.Enum
{
    /// <summary>
    /// How new records of an entity are created (stored by name in Creationmodetype, with a Guid value).
    /// The member names are not known from the tree; an unknown name reads as the default value.
    /// </summary>
    public enum CreationModeType
    {
    }
}
