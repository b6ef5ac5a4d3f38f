namespace Prirenor.Metadata.ProcessEngine.Assignations
{
    /// <summary>
    /// Where the performers of a task come from.
    /// </summary>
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
