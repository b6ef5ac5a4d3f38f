namespace Prirenor.Metadata.Process.AdHoc
{
    /// <summary>
    /// State of a live (ad hoc) process.
    /// </summary>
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
