namespace Prirenor.Metadata.Process.AdHoc
{
    /// <summary>
    /// State of a live (ad hoc) process.
    /// </summary>
    // Written from the callers in 017 (the members they name); the numbers are in order, not from the tree.
    public enum ProcessState
    {
        Draft,
        Pilot,
        Published,
        Publishing,
        Versioning,
        Versioned,
        Disabled,
        Deleted,
        Startable,
        ReadyToStart,
        StartSuspended,
        Running,
        Paused,
        Stopped,
        Suspended,
        Executing
    }
}
