namespace Prirenor.Metadata.Adapter.Interfaces
{
    /// <summary>
    /// Relational record of a Entity (the adapters' Entity rows).
    /// </summary>
    public interface IRelationalEntity : IRelationalObject
    {
    }
}
