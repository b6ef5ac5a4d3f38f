namespace Prirenor.Metadata.Adapter.Interfaces
{
    /// <summary>
    /// Relational record of a ScopeDefinition (the adapters' ScopeDefinition rows).
    /// </summary>
    public interface IRelationalScopeDefinition : IRelationalObject
    {
    }
}
