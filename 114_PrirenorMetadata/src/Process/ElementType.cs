namespace Prirenor.Metadata.Process
{
    /// <summary>
    /// The kind of a flow element of a process. Only the member the tree names is declared.
    /// </summary>
    public enum ElementType
    {
        Task
    }
}
