namespace Prirenor.Metadata.Process.AdHoc
{
    /// <summary>
    /// Type of a task (diagram element) of a live (ad hoc) process.
    /// </summary>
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
