namespace Prirenor.Metadata.Adapter.Interfaces
{
    /// <summary>
    /// Relational record of a ScopeDefinitionItem (the adapters' ScopeDefinitionItem rows).
    /// </summary>
    public interface IRelationalScopeDefinitionItem : IRelationalObject
    {
    }
}
