namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.Collaboration.Commons
{
    /// <summary>
    /// Kind of element a message definition belongs to (MessageTaskDef.ElementType).
    /// These are the order the callers name them.
    /// </summary>
    public enum TaskMessageDefType
    {
        Task = 1,
        Transition = 2
    }
}
