namespace Prirenor.Metadata.Scheduler.DataTrigger
{
    /// <summary>
    /// The entity event a data trigger fires on; All matches every event. Stored as its int value
    /// in the trigger queue (035's TriggerManager).
    /// </summary>
    public enum EventType
    {
        All = 0,
        Create = 1,
        Update = 2
    }
}
