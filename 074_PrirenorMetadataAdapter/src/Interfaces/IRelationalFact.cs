namespace Prirenor.Metadata.Adapter.Interfaces
{
    /// <summary>
    /// Relational record of a Fact (the adapters' Fact rows).
    /// </summary>
    public interface IRelationalFact : IRelationalObject
    {
    }
}
