namespace Prirenor.Metadata.Adapter.Process.FlowElement.OverridableProperties
{
    /// <summary>
    /// Provides the service to contract overwrite properties util
    /// </summary>
    internal interface IOverwritePropertiesUtil
    {
        /// <summary>
        /// Gets the status send alarm by identifier task.
        /// </summary>
        /// <returns></returns>
        bool GetStatusSendAlarmByIdTask(int idTask);
    }
}
