namespace Prirenor.Metadata.Process.AdHoc
{
    /// <summary>
    /// How the conditions of a live process expression are joined.
    /// </summary>
    // Written from the callers in 017 (the members they name); the numbers are in order, not from the tree.
    public enum EvaluationType
    {
        AllConditions
    }
}
