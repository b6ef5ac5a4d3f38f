namespace Prirenor.Metadata.Entities.Enum
{
    /// <summary>
    /// Cardinality of a fact (relation between two entities). The numbers are the stored
    /// idFactRelationType codes, so callers cast them straight to and from this enum.
    /// </summary>
    public enum FactRelationalType
    {
        SingleMultiple = 1,
        MultipleMultiple = 2,
        SingleSingle = 3
    }
}
