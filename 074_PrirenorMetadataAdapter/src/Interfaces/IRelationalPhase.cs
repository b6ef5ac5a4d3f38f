namespace Prirenor.Metadata.Adapter.Interfaces
{
    /// <summary>
    /// Relational record of a Phase (the adapters' Phase rows).
    /// </summary>
    public interface IRelationalPhase : IRelationalObject
    {
    }
}
