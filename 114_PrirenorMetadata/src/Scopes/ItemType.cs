namespace Prirenor.Metadata.Scopes
{
    /// <summary>
    /// Kind of a scope item, stored in BA_SCOPE_ITEM_DEF.sidItemType; the numbers are those of
    /// 002's PrireNor.PL.Entities.PrireNorObjects.Scopes.ScopeItemType for the same column.
    /// </summary>
    public enum ItemType
    {
        Entity = 1,
        UserValue = 2,
        Fact = 3,
    }
}
