namespace PrireNor.PM.BusinessEntities.BPMN20
{
    /// <summary>
    /// Contains the task types.
    /// </summary>
    public enum TaskType
    {
        /// <summary>
        /// Abstract Task.
        /// </summary>
        Abstract,
        /// <summary>
        /// Service Task.
        /// </summary>
        Service,
        /// <summary>
        /// Receive Task.
        /// </summary>
        Receive,
        /// <summary>
        /// Send Task.
        /// </summary>
        Send,
        /// <summary>
        /// User Task.
        /// </summary>
        User,
        /// <summary>
        /// Script Task.
        /// </summary>
        Script,
        /// <summary>
        /// Manual Task.
        /// </summary>
        Manual,
        /// <summary>
        /// Business rule task.
        /// </summary>
        BusinessRule,
        None,
    }
}
