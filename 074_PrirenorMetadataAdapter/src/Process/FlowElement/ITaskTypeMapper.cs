namespace Prirenor.Metadata.Adapter.Process.FlowElement
{
    /// <summary>
    /// Provides the service to convert a Task type to an Taks Id
    /// </summary>
    internal interface ITaskTypeMapper
    {
        /// <summary>
        /// Gets the type of the task from string.
        /// </summary>
        /// <param name="taskType">Type of the task.</param>
        /// <returns></returns>
        int? GetTaskTypeFromString(string taskType);

        /// <summary>
        /// Gets the type of the gateway task from type and direction.
        /// </summary>
        /// <param name="taskType">Type of the task.</param>
        /// <param name="gatewayDirection">The gateway direction.</param>
        /// <returns></returns>
        int? GetGatewayTaskTypeFromTypeAndDirection(string taskType, string gatewayDirection);
    }
}
