namespace Prirenor.Metadata.ProcessEngine.CaseNumbering
{
    /// <summary>
    /// When a case number is assigned.
    /// </summary>
    public enum AssignationTimeType
    {
    }
}
