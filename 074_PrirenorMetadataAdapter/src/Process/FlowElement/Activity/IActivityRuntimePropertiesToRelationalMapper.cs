using Prirenor.Metadata.Adapter.Process.Common;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;

namespace Prirenor.Metadata.Adapter.Process.FlowElement.Activity
{
    /// <summary>
    /// Provides the service to map activity json properties to task relationa a table
    /// </summary>
    internal interface IActivityRuntimePropertiesToRelationalMapper
    {
        /// <summary>
        /// Builds the runtime properties to relational.
        /// </summary>
        /// <param name="userTaskJsonObject">The user task json object.</param>
        /// <param name="taskRelational">The task relational.</param>
        void BuildRuntimePropertiesToRelational(IJsonObject userTaskJsonObject,
            TaskRelational taskRelational);
    }
}
