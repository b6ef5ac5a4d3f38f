namespace Prirenor.Metadata.Process.AdHoc
{
    /// <summary>
    /// How the conditions of a live process expression are joined.
    /// </summary>
    public enum EvaluationType
    {
        AllConditions
    }
}
