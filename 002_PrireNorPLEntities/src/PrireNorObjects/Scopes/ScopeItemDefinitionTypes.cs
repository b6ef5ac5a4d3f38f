namespace PrireNor.PL.Entities.PrireNorObjects.Scopes
{
    /// <summary>
    /// Scope item kinds (ScopeItemDefinition.ItemType). The xpath and XSD parsers compare 3 for
    /// an item that holds an entity (a collection node).
    /// </summary>
    public enum ScopeItemDefinitionTypes
    {
        EntityDefinition = 3
    }
}
