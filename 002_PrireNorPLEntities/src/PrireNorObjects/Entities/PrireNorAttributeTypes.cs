namespace PrireNor.PL.Entities.PrireNorObjects.Entities
{
    /// <summary>
    /// Attribute types (Attribute.AttributeType) that the xpath parsers single out; the other
    /// callers compare the same number (1002) for a file attribute.
    /// </summary>
    public enum PrireNorAttributeTypes
    {
        File = 1002
    }
}
