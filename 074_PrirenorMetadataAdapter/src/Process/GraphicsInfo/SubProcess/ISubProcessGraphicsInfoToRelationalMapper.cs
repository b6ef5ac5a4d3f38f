using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.Adapter.Process.Common;

namespace Prirenor.Metadata.Adapter.Process.GraphicsInfo.SubProcess
{
    /// <summary>
    /// Provides the service to map a sub process graphics info proceslet to a relational tables
    /// </summary>
    internal interface ISubProcessGraphicsInfoToRelationalMapper
    {
        /// <summary>
        /// Builds the relational object.
        /// </summary>
        /// <param name="subProcessGraphicsInfoJsonObject">The sub process graphics information json object.</param>
        /// <param name="taskRelational">The task relational.</param>
        void Map(IJsonObject subProcessGraphicsInfoJsonObject, TaskRelational taskRelational);
    }
}
