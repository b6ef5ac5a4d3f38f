namespace Prirenor.Metadata.Process.AdHoc
{
    /// <summary>
    /// Type of a property of a live (ad hoc) process data schema. Read back by name
    /// (017's LiveProcessDataSchemaService parses it with Enum.TryParse), so the names are the
    /// ones the callers in 017, 031 and 035 use.
    /// </summary>
    public enum AdhocPropertyType
    {
        Text,
        Number,
        Integer,
        Long,
        Float,
        Decimal,
        Currency,
        Amount,
        Date,
        DateTime,
        Boolean,
        Bool,
        BooleanType,
        YesNo,
        File,
        FileCollection,
        Image,
        Entity,
        EntityCollection,
        Collection,
        List,
        CatalogList,
        Domain,
        MasterDetail,
        StakeHolder,
        DecisionOption
    }
}
