namespace Prirenor.Metadata.Process.AdHoc
{
    /// <summary>
    /// Kind of a live process email recipient.
    /// </summary>
    // Written from the callers in 017 (the members they name); the numbers are in order, not from the tree.
    public enum ToEmailType
    {
        INTERNAL,
        EMAIL,
        ATTRIBUTE,
        NOTIFY
    }
}
