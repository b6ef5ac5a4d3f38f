namespace Prirenor.Metadata.Adapter.Interfaces
{
    /// <summary>
    /// Relational record of a EntitySchema (the adapters' EntitySchema rows).
    /// </summary>
    public interface IRelationalEntitySchema : IRelationalObject
    {
    }
}
