namespace Prirenor.Metadata.Process.AdHoc
{
    /// <summary>
    /// The editable fields of a live process task.
    /// </summary>
    public class AdhocTaskVO
    {
        public bool AllowReassign { get; set; }
    }
}
