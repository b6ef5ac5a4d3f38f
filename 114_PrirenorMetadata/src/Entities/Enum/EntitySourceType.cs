namespace Prirenor.Metadata.Entities.Enum
{
    /// <summary>
    /// Where an entity's data lives. The adapter parses the stored source type by name (ignoring
    /// case) and stores only 1 (Internal) or 3 (any other).
    /// </summary>
    public enum EntitySourceType
    {
        Internal,
        Virtual,
        Replicated,
        RepExternal,
        External,
        Replication,
        HostEntity,
        LinkedEntity,
        Prirenor,
        Revers,
        Database
    }
}
