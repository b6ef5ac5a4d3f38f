using Prirenor.Metadata.Adapter.Process.Entities.Relational;

namespace Prirenor.Metadata.Adapter.Process.FlowElement
{
    /// <summary>
    /// Provides the service to  map runtime properties of a <see cref="TaskRelational"/>
    /// </summary>
    internal interface ITaskDefaultRuntimePropertiesToRelationalMapper
    {
        /// <summary>
        /// Sets the default runtime properties to relational.
        /// </summary>
        /// <param name="taskRelational">The task relational.</param>
        void SetDefaultRuntimePropertiesToRelational(TaskRelational taskRelational);
    }
}
