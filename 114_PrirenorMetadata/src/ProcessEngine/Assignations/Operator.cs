namespace Prirenor.Metadata.ProcessEngine.Assignations
{
    /// <summary>
    /// How the conditions of an assignation precondition are joined.
    /// </summary>
    public enum Operator
    {
        AND,
        OR,
        And,
        Or
    }
}
