namespace Prirenor.Metadata.Process.AdHoc
{
    /// <summary>
    /// An outgoing transition of a live process task: the next task, and the expression that chooses it or the else flag.
    /// </summary>
    public class Successor
    {
        public System.Guid Task { get; set; }

        public Expression Expression { get; set; }

        public bool IsElse { get; set; }
    }
}
