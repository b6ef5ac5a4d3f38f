/*
 * Turns a subprocess's graphical elements into the value objects used to draw them in Visio. Each
 * method builds its own ShapeMapper loaded with the stencil template's export items, filters the
 * element list by ElementType and converts each match. Associations and sequence flows become
 * connectors, while groups and the other non-artifact elements become shapes, with groups placed
 * first.
 */
using System.Collections.Generic;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Visio.ValueObjects;
using PrireNor.PM.BusinessEntities.Visio;

namespace PrireNor.PM.BusinessLogic.Visio.Mappers
{
    /// <summary>
    /// This class converts the shapes and connectors that belong to a subprocess
    /// to the value objects used to draw them in visio
    /// </summary>
    class SubprocessMapper
    {
        /// <summary>
        /// This method creates the shapes values objects associated to a subprocess's shapes
        /// </summary>
        internal static List<ShapeVO> CreateShapesVOs(StencilTemplate stencilTemplate, List<GraphicalElementBase> allElements)
        {
            var shapeMapper = new ShapeMapper();
            // Items is assigned before any conversion so the mapper works from this stencil's
            // export items.
            shapeMapper.Items = stencilTemplate.ExportItems;
            List<ShapeVO> shapeVOs = new List<ShapeVO>();

            // Groups are collected in their own pass so they come before every other shape in the
            // returned list, wherever they sit in allElements.
            List<GraphicalElementBase> groupPrireNor = new List<GraphicalElementBase>();
            groupPrireNor.AddRange(allElements.FindAll(
                delegate(GraphicalElementBase graphicalElement)
                {
                    return graphicalElement.ElementType == ElementType.Group;
                }));
            shapeVOs.AddRange(groupPrireNor.ConvertAll(group => shapeMapper.ToVisioShape(group)));

            List<GraphicalElementBase> othersShapes = new List<GraphicalElementBase>();
            othersShapes.AddRange(allElements.FindAll(
                delegate(GraphicalElementBase graphicalElement)
                {
                    // Non-group PrireNorArtifact elements are left out entirely, and the connector
                    // types are handled by CreateConnectorsVOs; a group that is also a
                    // PrireNorArtifact is added only once, by the first pass.
                    return !(graphicalElement is PrireNorArtifact) &&
                    graphicalElement.ElementType != ElementType.Association &&
                    graphicalElement.ElementType != ElementType.SequenceFlow &&
                    !(graphicalElement.ElementType == ElementType.Group);
                }));
            shapeVOs.AddRange(othersShapes.ConvertAll(otherShape => shapeMapper.ToVisioShape(otherShape)));

            return shapeVOs;
        }

        /// <summary>
        /// This method creates the connector values objects associated to a subprocess's connectors
        /// </summary>
        internal static List<ConnectorVO> CreateConnectorsVOs(StencilTemplate stencilTemplate, List<GraphicalElementBase> allElements)
        {
            var shapeMapper = new ShapeMapper();
            shapeMapper.Items = stencilTemplate.ExportItems;
            List<ConnectorVO> connectorVOs = new List<ConnectorVO>();

            List<GraphicalElementBase> processConnectors = new List<GraphicalElementBase>();
            processConnectors.AddRange(allElements.FindAll(
                delegate(GraphicalElementBase graphicalElement)
                {
                    // Only these two element types become connectors, and FindAll with ConvertAll
                    // keeps them in their order from allElements.
                    return graphicalElement.ElementType == ElementType.Association
                        || graphicalElement.ElementType == ElementType.SequenceFlow;
                }));
            connectorVOs.AddRange(processConnectors.ConvertAll(connectingObject => shapeMapper.ToConnectorShape(connectingObject)));

            return connectorVOs;
        }
    }
}
