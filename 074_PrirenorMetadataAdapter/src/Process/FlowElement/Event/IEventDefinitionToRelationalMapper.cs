using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.Adapter.Process.Common;

namespace Prirenor.Metadata.Adapter.Process.FlowElement.Event
{
    /// <summary>
    /// Provides the service to extract event definitions from proceslets and take then to a relational table
    /// </summary>
    internal interface IEventDefinitionToRelationalMapper
    {
        /// <summary>
        /// Maps the specified task relational.
        /// </summary>
        /// <param name="taskRelational">The task relational.</param>
        /// <param name="jsonObject">The json object.</param>
        void Map(TaskRelational taskRelational, IJsonObject jsonObject);
    }
}
