namespace PrireNor.WFES.WFE.Task.Synchronization
{
    /// <summary>
    /// Defines the monitoring operations for asynch workitems.
    /// </summary>
    public interface IWorkitemMonitor
    {
        /// <summary>
        /// Adds the asynchronous work item to monitoring.
        /// </summary>
        void AddWorkItemToMonitoring(CWorkItem workitem);
    }
}
