namespace Prirenor.Metadata.Adapter.Interfaces
{
    /// <summary>
    /// Relational record of a EntityKey (the adapters' EntityKey rows).
    /// </summary>
    public interface IRelationalEntityKey : IRelationalObject
    {
    }
}
