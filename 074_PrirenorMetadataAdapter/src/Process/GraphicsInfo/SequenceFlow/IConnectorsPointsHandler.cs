using Prirenor.Metadata.Adapter.Process.Entities.Relational;

namespace Prirenor.Metadata.Adapter.Process.GraphicsInfo.SequenceFlow
{
    /// <summary>
    /// Provides the service to handle connectors points
    /// </summary>
    internal interface IConnectorsPointsHandler
    {
        /// <summary>
        /// Adds the old points to be deleted.
        /// </summary>
        /// <param name="transitionRelational">The transition relational.</param>
        /// <param name="transitionDiagrams">The transition diagrams.</param>
        void AddPointsToDelete(TransitionRelational transitionRelational, TransitionDiagramRelational[] transitionDiagrams);
    }
}
