namespace PrireNor.PL.Entities.Commons.XPaths
{
    /// <summary>
    /// Represents the type of item for a xpath item
    /// </summary>
    public enum XPathItemType
    {
        /// <summary>
        /// The value for this instance is a entity attribute name.
        /// </summary>
        EntityAttribute,
        /// <summary>
        /// The value for this instance is a fact name.
        /// </summary>
        Fact,
        /// <summary>
        /// The value for this instance is a scope attribute name.
        /// </summary>
        ScopeAttribute,
        /// <summary>
        /// These three members have no value documentation. They get the implicit values 3, 4 and
        /// 5, so inserting a member earlier in the list would shift them.
        /// </summary>
        Entity,
        FileAttribute,
        EntityId
    }

    /// <summary>
    /// Represents a xpath element (entity attribute or fact or scope attribute)
    /// </summary>
    public interface IXPathItem
    {
        /// <summary>
        /// Gets the type of the xpath item.
        /// </summary>
        XPathItemType Type { get;}
        /// <summary>
        /// ValueItem is read-only through this interface.
        /// </summary>
        string ValueItem { get; }
        /// <summary>
        /// Position is read-only through this interface.
        /// </summary>
        int Position { get; }
    }
}
