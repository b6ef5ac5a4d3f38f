namespace Prirenor.Metadata.ProcessEngine.Assignations
{
    /// <summary>
    /// Where the performers of a task come from.
    /// </summary>
    // Written from the callers in 017 (the members they name); the numbers are in order, not from the tree.
    public enum PerformersType
    {
        Users,
        List,
        RuleType,
        PredefinedType,
        Owner,
        aditionalAttribute
    }
}
