namespace Prirenor.Metadata.Adapter.Interfaces
{
    /// <summary>
    /// Relational record of a Attrib (the adapters' Attrib rows).
    /// </summary>
    public interface IRelationalAttrib : IRelationalObject
    {
    }
}
