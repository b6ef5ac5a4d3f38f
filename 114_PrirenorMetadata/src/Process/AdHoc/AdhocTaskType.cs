namespace Prirenor.Metadata.Process.AdHoc
{
    /// <summary>
    /// Type of a task (diagram element) of a live (ad hoc) process.
    /// </summary>
    // Written from the callers in 017 (the members they name); the numbers are in order, not from the tree.
    public enum AdhocTaskType
    {
        Start,
        StartMessage,
        Task,
        User,
        Email,
        SendTask,
        TaskForm,
        HumanEvent,
        Generic,
        WorkUnit,
        Exclusive,
        ExclusiveGateway,
        Inclusive,
        Paralel,
        AdhocStart,
        AdhocEvent,
        AdhocEnd,
        AdhocTask,
        AdhocReception,
        AdhocEmail
    }
}
