namespace PrireNor.PAL
{
    /// <summary>
    /// Definition of a scope item (attribute, entity relation or collection), as a scope gives it
    /// for a name. The members are the ones the property utilities read.
    /// </summary>
    public interface IScopeItemDefinition
    {
        /// <summary>
        /// 1 for an entity, 3 for a collection; other values are plain attributes.
        /// </summary>
        int getItemType();

        string getEntityName();

        Prirenor.DA.Defs.EDataType getDataType();

        bool isTemporalValue();

        Prirenor.DA.Defs.EAttributeType getDisplayType();

        System.Guid GetGuid();

        string DisplayName { get; }
    }
}
