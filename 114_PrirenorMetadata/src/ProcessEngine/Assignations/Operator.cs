namespace Prirenor.Metadata.ProcessEngine.Assignations
{
    /// <summary>
    /// How the conditions of an assignation precondition are joined.
    /// </summary>
    // Written from the callers in 017 (the members they name); the numbers are in order, not from the tree.
    public enum Operator
    {
        AND,
        OR,
        And,
        Or
    }
}
