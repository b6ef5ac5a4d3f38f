namespace Prirenor.Metadata.Adapter.Interfaces
{
    /// <summary>
    /// Relational record of a category (the adapters' category rows).
    /// </summary>
    public interface IRelationalCategory : IRelationalObject
    {
    }
}
