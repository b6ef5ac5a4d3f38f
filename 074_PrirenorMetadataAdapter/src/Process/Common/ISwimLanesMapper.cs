using Prirenor.Metadata.Adapter.Process.Entities.Relational;

namespace Prirenor.Metadata.Adapter.Process.Common
{
    /// <summary>
    /// Provides the service to map swimlanes functional areas and phases in a task relational table
    /// </summary>
    internal interface ISwimLanesMapper
    {
        /// <summary>
        /// Gets the identifier functional area.
        /// </summary>
        /// <param name="taskRelational">The task relational.</param>
        /// <param name="jsonObject">The json object.</param>
        void GetIdFunctionalArea(TaskRelational taskRelational, IJsonObject jsonObject);

        /// <summary>
        /// Gets the identifier phase.
        /// </summary>
        /// <param name="taskRelational">The task relational.</param>
        /// <param name="jsonObject">The json object.</param>
        void GetIdPhase(TaskRelational taskRelational, IJsonObject jsonObject);
    }
}
