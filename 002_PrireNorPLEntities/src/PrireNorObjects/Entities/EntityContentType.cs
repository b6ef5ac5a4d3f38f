namespace PrireNor.PL.Entities.PrireNorObjects.Entities
{
    /// <summary>
    /// Content type of an entity (Entity.ContentType, column entContentType). Same values as
    /// PrireNor.Defs.EntityContentType, which this part can't reference.
    /// </summary>
    public enum EntityContentType
    {
        PrireNor = 0,
        Metadata = 1,
        Data = 2,
        Log = 3
    }
}
