namespace PrireNor.PM.BusinessEntities.BPMN
{
	/// <summary>
	/// Contains the task types.
	/// </summary>
    public enum TaskType
    {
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
        /// Abstract Task.
        /// </summary>
        Abstract,
        /// <summary>
        /// Manual Task.
        /// </summary>
        Manual,
        /// <summary>
        /// Reference (CallTask) Task.
        /// </summary>
        Reference,         
        /// <summary>
        /// None Task.
        /// </summary>
        None,
        CallActivity,
        PhysicalTask,
        ReceiveTask,
        ReferenceTask,
        ScriptTask,
        SendTask,
        ServiceTask,
        UserTask,
    }
}
