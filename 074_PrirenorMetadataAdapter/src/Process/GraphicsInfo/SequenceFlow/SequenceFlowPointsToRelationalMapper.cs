/*
 * Rebuilds a transition's connector points from the JSON "points" array and keeps existing diagram
 * rows where it can. Old rows are sorted by DiagramOrder and reused by position. Extra points get
 * new rows with fresh guids and ids. Each row takes the point's parsed coordinates and its index
 * as DiagramOrder. Afterward, old rows that did not make it back into the list are passed on to be
 * deleted.
 */
using System;
using System.Linq;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Metadata.Adapter.Process.Common;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.Process.Catalog;

namespace Prirenor.Metadata.Adapter.Process.GraphicsInfo.SequenceFlow
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class SequenceFlowPointsToRelationalMapper : ISequenceFlowPointsToRelationalMapper
    {
        private readonly IGraphicsInfoHelper _graphicsInfoHelper;
        private readonly IRelationGuidId _relationGuidId;
        private readonly IConnectorsPointsHandler _connectorsPointsHandler;

        public SequenceFlowPointsToRelationalMapper(IGraphicsInfoHelper graphicsInfoHelper, IRelationGuidId relationGuidId, IConnectorsPointsHandler connectorsPointsHandler)
        {
            _graphicsInfoHelper = graphicsInfoHelper;
            _relationGuidId = relationGuidId;
            _connectorsPointsHandler = connectorsPointsHandler;
        }

        public void BuildRelationalObjects(TransitionRelational transitionRelational, ElementGraphicsInfoCatalog sequenceFlowElementGraphicsInfoCatalog, IJsonObject jsonObject)
        {
            var pointsProperty = jsonObject.GetArrayObjectProperty("points");
            // Takes a sorted copy before clearing the list. Without it, the old rows would be
            // lost, and index-based reuse would not line up with the saved order.
            var transitionDiagrams = transitionRelational.TransitionDiagrams.OrderBy(td => td.DiagramOrder).ToArray();
            transitionRelational.TransitionDiagrams.Clear();

            for (var index = 0; index < pointsProperty.Count; index++)
            {
                var pointProperty = pointsProperty[index];
                var xPos = pointProperty.GetPropertyValue<string>("x");
                var yPos = pointProperty.GetPropertyValue<string>("y");

                TransitionDiagramRelational transitionDiagram;
                // With 3 old rows and 5 points, indexes 0 to 2 reuse rows and 3 to 4 create new
                // ones. With 5 old rows and 3 points, rows 3 and 4 are left out.
                if (transitionDiagrams.Length >= index + 1)
                {
                    transitionDiagram = transitionDiagrams[index];
                }
                else
                {
                    transitionDiagram = new TransitionDiagramRelational();
                    transitionDiagram.guidTransitionDiagram = Guid.NewGuid();
                    transitionDiagram.idTransitionDiagram = _relationGuidId.GetId(transitionDiagram.guidTransitionDiagram, TableType.FunctionalAreaPosition);
                    transitionDiagram.idTransition = transitionRelational.idTransition;
                }

                transitionDiagram.DiagramXPos = _graphicsInfoHelper.StringToInt(xPos);
                transitionDiagram.DiagramYPos = _graphicsInfoHelper.StringToInt(yPos);
                transitionDiagram.DiagramOrder = index;
                // The first point also becomes the transition's own position.
                if (index == 0)
                {
                    transitionRelational.DiagramXPos = transitionDiagram.DiagramXPos;
                    transitionRelational.DiagramYPos = transitionDiagram.DiagramYPos;
                }

                transitionRelational.TransitionDiagrams.Add(transitionDiagram);
            }

            // Given the old sorted rows, including any left over beyond the new point count.
            _connectorsPointsHandler.AddPointsToDelete(transitionRelational, transitionDiagrams);
        }
    }
}
