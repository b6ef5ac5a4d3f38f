namespace Prirenor.Metadata.ProcessEngine.CaseNumbering
{
    /// <summary>
    /// When a case number is assigned.
    /// </summary>
    // Written from the callers in 017 (the members they name); the numbers are in order, not from the tree.
    public enum AssignationTimeType
    {
    }
}
