namespace PrireNor.WFES.Query.Engine
{
    /// <summary>
    /// FROM sources of case-info entities (EntityType.CaseInfo): QueryBuilder reads, by reflection, the
    /// static field named after such an entity's source and puts the field's value (SQL text) in the
    /// FROM or JOIN clause in place of the bare source.
    /// Which case-info entities exist, and so the field names and the columns their queries must give,
    /// come from the metadata database and cannot be told from the tree; no field is written, so a
    /// case-info table still fails in QueryBuilder as its comment says.
    /// </summary>
    internal static class CaseInfoQuery
    {
    }
}
