/*
 * Converts between the BPMN collaboration model and Visio value objects in both directions, using
 * a ShapeMapper whose Items come from the stencil template. Building ShapeVO and ConnectorVO lists
 * from a Collaboration uses ExportItems, and turning those value objects back into graphical
 * elements uses ImportItems. On export, node-like elements and flows are split into separate lists
 * so each goes through the matching mapper method. On import, each mapped element is both returned
 * and registered in a caller-supplied dictionary keyed by the value object's Id, so the caller can
 * look elements up by id later.
 */
using System.Collections.Generic;
using PrireNor.PM.BusinessEntities.Visio.ValueObjects;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Visio;

namespace PrireNor.PM.BusinessLogic.Visio.Mappers
{
    /// <summary>
    /// Util methods.
    /// </summary>
    public class DiagramMapper
    {
        #region Methods

        /// <summary>
        /// Creates the shapes vo's.
        /// </summary>
        /// <param name="stencilTemplate">The stencil template.</param>
        /// <param name="diagram">The diagram.</param>
        /// <returns></returns>
        internal static List<ShapeVO> CreateShapesVOs( StencilTemplate stencilTemplate, Collaboration diagram )
        {
            List<ShapeVO> allShapes;

            // Each method builds its own mapper, and Items must be set before any mapping call;
            // the export direction reads ExportItems.
            ShapeMapper mapper = new ShapeMapper();
            mapper.Items = stencilTemplate.ExportItems;

            allShapes = new List<ShapeVO>();

            // Shapes are appended in a fixed order, and the returned list keeps it: artifacts,
            // then pools, then lanes, then all other elements.
            allShapes.AddRange( diagram.Artifacts.ConvertAll<ShapeVO>(
                delegate( Artifact artifact )
                {
                    return mapper.ToVisioShape( artifact );
                } ) );

            // Adds the pools
            List<Participant> pools = diagram.Participants.FindAll( participant => !participant.IsMainParticipant );

            // Only participants not flagged as the main participant become pool shapes, but the
            // main participant's contents are still exported further down.
            allShapes.AddRange( pools.ConvertAll<ShapeVO>(
                delegate( Participant participant )
                {
                    return mapper.ToVisioShape( participant );
                } ) );

            // Adds the lanes
            foreach ( Participant participant in pools )
            {
                // Only the first lane set of each pool is exported. A pool with no lane sets adds
                // no lanes, and the main participant's lanes are not mapped here.
                if ( participant.Process.LaneSets.Count > 0 )
                {
                    allShapes.AddRange( participant.Process.LaneSets[0].Lanes.ConvertAll<ShapeVO>(
                    delegate( Lane lane )
                    {
                        return mapper.ToVisioShape( lane );
                    } ) );
                }
            }

            // Adds the remaining items
            List<GraphicalElementBase> otherShapes = new List<GraphicalElementBase>();

            // Every participant is visited here, the main one included, so its elements appear
            // even though it produced no pool shape.
            diagram.Participants.ForEach( delegate( Participant participant )
            {
                otherShapes.AddRange( participant.Process.GraphicalElements.FindAll(
                    delegate( GraphicalElementBase graphicalElement )
                    {
                        // Flows are left out because CreateConnectorsVOs handles them, and
                        // PrireNorArtifact elements are excluded from the shape output.
                        return !( graphicalElement is PrireNorArtifact )
                                && graphicalElement.ElementType != ElementType.MessageFlow
                                && graphicalElement.ElementType != ElementType.SequenceFlow;
                    }
                ) );
            } );

            allShapes.AddRange( otherShapes.ConvertAll<ShapeVO>(
                delegate( GraphicalElementBase otherShape )
                {
                    return mapper.ToVisioShape( otherShape );
                } ) );

            return allShapes;
        }

        /// <summary>
        /// Creates the connectors vo's.
        /// </summary>
        /// <param name="stencilTemplate">The stencil template.</param>
        /// <param name="diagram">The diagram.</param>
        /// <returns></returns>
        internal static List<ConnectorVO> CreateConnectorsVOs( StencilTemplate stencilTemplate, Collaboration diagram )
        {
            ShapeMapper mapper = new ShapeMapper();
            mapper.Items = stencilTemplate.ExportItems;

            List<ConnectorVO> allConnectors = new List<ConnectorVO>();

            // Add the message flows
            allConnectors.AddRange( diagram.MessageFlows.ConvertAll<ConnectorVO>(
                delegate( MessageFlow messageFlow )
                {
                    return mapper.ToConnectorShape( messageFlow );
                } ) );

            // Add the sequence flows
            List<GraphicalElementBase> connectors = new List<GraphicalElementBase>();
            // Flows stored inside each participant's process are gathered after the
            // collaboration-level message flows, which were mapped first.
            diagram.Participants.ForEach( delegate( Participant participant )
            {
                connectors.AddRange( participant.Process.GraphicalElements.FindAll(
                    delegate( GraphicalElementBase graphicalElement )
                    {
                        // This test is the complement of the flow test in CreateShapesVOs, so
                        // apart from non-flow PrireNorArtifact elements, every process element
                        // ends up in exactly one of the two lists.
                        return graphicalElement.ElementType == ElementType.MessageFlow
                             || graphicalElement.ElementType == ElementType.SequenceFlow;
                    }
                ) );
            } );

            allConnectors.AddRange( connectors.ConvertAll<ConnectorVO>(
                delegate( GraphicalElementBase connectingObject )
                {
                    return mapper.ToConnectorShape( connectingObject );
                } ) );

            return allConnectors;
        }

        /// <summary>
        /// Creates the graphical elements from a list of shapes.
        /// </summary>
        /// <param name="stencilTemplate">The stencil template.</param>
        /// <param name="shapesVOs">The shapes PoS.</param>
        /// <param name="allElements">All elements.</param>
        /// <returns></returns>
        internal static List<GraphicalElementBase> CreateGraphicalElements(
            StencilTemplate stencilTemplate,
            List<ShapeVO> shapesVOs,
            Dictionary<string, GraphicalElementBase> allElements
        )
        {
            ShapeMapper mapper = new ShapeMapper();
            // Import reads ImportItems rather than ExportItems, so the two directions can use
            // different stencil mappings.
            mapper.Items = stencilTemplate.ImportItems;
            List<GraphicalElementBase> allGraphicalElements = new List<GraphicalElementBase>();
            GraphicalElementBase graphicalElement;
            foreach ( ShapeVO shape in shapesVOs )
            {
                graphicalElement = mapper.ToGraphicalElementBase( shape );
                // A null from the mapper means the shape has no mapping, so it is left out of both
                // the returned list and the dictionary.
                if ( graphicalElement != null )
                {
                    // Dictionary.Add throws ArgumentException if shape.Id is already a key, so ids
                    // must be unique across every call that shares the dictionary, including
                    // CreateConnectors.
                    allElements.Add( shape.Id, graphicalElement );
                    allGraphicalElements.Add( graphicalElement );
                }
            }

            return allGraphicalElements;
        }

        /// <summary>
        /// Creates the connectors from a list of shapes.
        /// </summary>
        /// <param name="stencilTemplate">The stencil template.</param>
        /// <param name="connectorsVOs">The connectors PoS.</param>
        /// <param name="allElements">All elements.</param>
        /// <returns></returns>
        internal static List<GraphicalElementBase> CreateConnectors(
            StencilTemplate stencilTemplate,
            List<ConnectorVO> connectorsVOs,
            Dictionary<string, GraphicalElementBase> allElements
        )
        {
            ShapeMapper mapper = new ShapeMapper();
            mapper.Items = stencilTemplate.ImportItems;
            List<GraphicalElementBase> allGraphicalElements = new List<GraphicalElementBase>();
            GraphicalElementBase graphicalElement;
            foreach ( ConnectorVO shape in connectorsVOs )
            {
                // Connectors go through ToConnectorElement but follow the same null-skip rule and
                // fill the same dictionary as CreateGraphicalElements.
                graphicalElement = mapper.ToConnectorElement( shape );
                if ( graphicalElement != null )
                {
                    allElements.Add( shape.Id, graphicalElement );
                    allGraphicalElements.Add( graphicalElement );
                }
            }

            // Only the connectors mapped in this call are returned; the dictionary also keeps any
            // entries it held before the call.
            return allGraphicalElements;
        }

        #endregion Methods
    }
}
