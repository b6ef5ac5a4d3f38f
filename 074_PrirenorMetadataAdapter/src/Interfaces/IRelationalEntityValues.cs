namespace Prirenor.Metadata.Adapter.Interfaces
{
    /// <summary>
    /// Relational record of a EntityValues (the adapters' EntityValues rows).
    /// </summary>
    public interface IRelationalEntityValues : IRelationalObject
    {
    }
}
