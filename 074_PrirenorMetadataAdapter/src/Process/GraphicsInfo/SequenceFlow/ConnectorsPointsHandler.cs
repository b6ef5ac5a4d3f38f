/*
 * Records the guids of old transition diagram points that a transition no longer holds after its
 * points have been rebuilt. The guids are added to the shared IConnectorPoints list.
 */
using System.Linq;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;

namespace Prirenor.Metadata.Adapter.Process.GraphicsInfo.SequenceFlow
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class ConnectorsPointsHandler : IConnectorsPointsHandler
    {
        private readonly IConnectorPoints _connectorPoints;

        public ConnectorsPointsHandler(IConnectorPoints connectorPoints)
        {
            _connectorPoints = connectorPoints;
        }

        public void AddPointsToDelete(TransitionRelational transitionRelational, TransitionDiagramRelational[] transitionDiagrams)
        {
            // Checks each old diagram with Contains against the transition's current list. The
            // ones not found give up their guids, and nothing is added when all were kept.
            var pointsToDelete = transitionDiagrams.Where(oldTransitionDiagram =>
                !transitionRelational.TransitionDiagrams.Contains(oldTransitionDiagram)
            ).Select(oldTransitionDiagram => oldTransitionDiagram.guidTransitionDiagram).ToList();

            if (pointsToDelete.Any())
            {
                _connectorPoints.PointsToDelete.AddRange(pointsToDelete);
            }
        }
    }
}
