namespace Prirenor.BusinessEntities.ECM
{
    /// <summary>
    /// Value of an asynchronous ECM job's "pending" column: 1 while it waits to run, 0 once it
    /// is no longer pending (the older data facade queries the same numbers).
    /// </summary>
    public enum JobState
    {
        FAILED = 0,
        PENDING = 1
    }
}
