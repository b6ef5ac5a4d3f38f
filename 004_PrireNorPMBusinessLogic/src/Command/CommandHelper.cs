/*
 * Static helpers that the diagram commands of a BPMN modeler use to find and rewire connectors,
 * keep sequence-flow references and gateway defaults consistent, move shapes, open space in a
 * diagram, and reassign elements among pools and groups after geometry changes. Translate builds
 * on TranslateX and TranslateY. Those two select elements by interval overlap through
 * AreSegmentsIntersected and hand them to a TranslateElementsCommand, which does the actual
 * moving. CreateDiagramCopy clones a whole collaboration and fills a map from old Guids to new
 * ones: CopyElements copies shapes first and connectors second, and the map is then used to carry
 * extended attributes, presentation actions and their files to the copy. The naming helpers build
 * unique display and internal names by probing lookups with numbered candidates. Changes are
 * reported to the ElementManager through OnCommandExecuted, or issued as commands through
 * ExecuteCommand.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Bradetec.LSIM.Link;
using System.Drawing.Drawing2D;
using PrireNor.PM.BusinessEntities;
using Vision.Util;
using PrireNor.PM.BusinessEntities.Util;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.EventArgs;
using PrireNor.PM.BusinessEntities.Actions;
using PrireNor.PM.BusinessEntities.Documentation;
using PrireNor.PM.BusinessLogic.Runtime;
using PrireNor.PM.Persistence.Providers;
using PrireNor.PM.Persistence;
using Prirenor.PM.BusinessEntities.Simulation.BPSim;

namespace PrireNor.PM.BusinessLogic.Command
{
    /// <summary>
    /// Holds no fields; every method works only on the objects passed in and mostly mutates them in
    /// place.
    /// </summary>
    public static class CommandHelper
    {
        #region GetConnectors(Collaboration diagram, Guid elementId, bool addInConnector, bool addOutConnector)
        /// <summary>
        /// Gets the connectors.
        /// </summary>
        /// <param name="diagram">The diagram.</param>
        /// <param name="elementId">The element id.</param>
        /// <param name="addInConnector">if set to <c>true</c> [add in connector].</param>
        /// <param name="addOutConnector">if set to <c>true</c> [add out connector].</param>
        /// <returns></returns>
        public static List<IConnectingObject> GetConnectors(Collaboration diagram, Guid elementId, bool addInConnector, bool addOutConnector)
        {
            // Result list; it stays empty when the element cannot be found at any level.
            List<IConnectingObject> connectors = new List<IConnectingObject>();
            // When this direct lookup finds the element, the connectors of every participant's
            // process are scanned. Otherwise the element is looked up recursively, and only the
            // elements of its parent subprocess are scanned.
            GraphicalElementBase graphicalElement = BPMN20ModelUtil.GetElement(diagram, elementId);
            if (graphicalElement != null)
            {
                IConnectingObject connector;
                // Connectors in all pools are checked, not only those in the pool that holds the
                // element, so pool-crossing connectors listed in another process are found too.
                foreach (Participant participant in diagram.Participants)
                {
                    foreach (GraphicalElementBase element in participant.Process.GraphicalElements)
                    {
                        if (element is IConnectingObject)
                        {
                            connector = (IConnectingObject)element;
                            // Incoming side: the connector ends at the element. With both flags
                            // set, a connector whose source and target are both this element
                            // passes both tests and is added twice.
                            if (addInConnector && connector.Target != null)
                            {
                                Guid id = connector.Target.Id;
                                // CompareTo returning 0 means the two Guids are equal.
                                if (id.CompareTo(elementId) == 0)
                                {
                                    connectors.Add(connector);
                                }
                            }
                            // Outgoing side: the connector starts at the element.
                            if (addOutConnector && connector.Source != null)
                            {
                                Guid id = connector.Source.Id;
                                if (id.CompareTo(elementId) == 0)
                                {
                                    connectors.Add(connector);
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // The element lives below the top level, for example inside an expanded
                // subprocess. Only connectors among that subprocess's own elements are considered.
                graphicalElement = BPMN20ModelUtil.GetElementRecursive(diagram, elementId);
                if (graphicalElement != null)
                {
                    SubProcess subProcess = BPMN20ModelUtil.GetParentSubProcess(diagram, graphicalElement);
                    IConnectingObject connector;
                    // Only the direct elements of the parent subprocess are scanned; deeper levels
                    // are not searched.
                    foreach (GraphicalElementBase element in subProcess.GraphicalElements)
                    {
                        if (element is IConnectingObject)
                        {
                            connector = (IConnectingObject)element;
                            if (addInConnector && connector.Target != null)
                            {
                                Guid id = connector.Target.Id;
                                if (id.CompareTo(elementId) == 0)
                                {
                                    connectors.Add(connector);
                                }
                            }
                            if (addOutConnector && connector.Source != null)
                            {
                                Guid id = connector.Source.Id;
                                if (id.CompareTo(elementId) == 0)
                                {
                                    connectors.Add(connector);
                                }
                            }
                        }
                    }
                }
            }
            return connectors;
        }
        #endregion

        #region UpdateIncomingAndOutgoingSequenceFlowReferences(SequenceFlow sequenceFlow)
        /// <summary>
        /// Updates the incoming and outgoing sequence flow references.
        /// </summary>
        /// <param name="sequenceFlow">The sequence flow.</param>
        public static void UpdateIncomingAndOutgoingSequenceFlowReferences(SequenceFlow sequenceFlow)
        {
            //Update outgoing sequence flows
            FlowNode source = sequenceFlow.Source as FlowNode;
            // Sources that are not FlowNodes are skipped. Removing by Id before adding keeps
            // exactly one entry for this flow and replaces any stale instance that has the same Id
            // with this object, so repeated calls never create duplicates.
            if (source != null)
            {
                source.OutgoingSequenceFlows.RemoveAll(flow => flow.Id == sequenceFlow.Id);
                source.OutgoingSequenceFlows.Add(sequenceFlow);
            }

            //Update incoming sequence flows
            FlowNode target = sequenceFlow.Target as FlowNode;
            // Same replace-by-Id step on the target's incoming list, so both endpoints always
            // reference the same flow instance.
            if (target != null)
            {
                target.IncomingSequenceFlows.RemoveAll(flow => flow.Id == sequenceFlow.Id);
                target.IncomingSequenceFlows.Add(sequenceFlow);
            }
        }
        #endregion

        #region UpdateSequenceFlowConditionType(IConnectingObject connector)
        /// <summary>
        /// Updates the type of the sequence flow connector.
        /// </summary>
        /// <param name="connector">The connector.</param>
        public static void UpdateSequenceFlowConditionType(IConnectingObject connector)
        {
            // Connectors that are not sequence flows are left untouched.
            SequenceFlow sequenceFlow = connector as SequenceFlow;
            if (sequenceFlow != null)
            {
                // Either cast may give null; both are null when the source is neither an activity
                // nor a gateway that supports a default flow.
                IGatewayWithDefaultSequenceFlow gateway = sequenceFlow.Source as IGatewayWithDefaultSequenceFlow;
                Activity activity = sequenceFlow.Source as Activity;

                switch (sequenceFlow.ConditionType)
                {
                    // A plain flow leaving a default-capable gateway is promoted to a conditional
                    // Expression flow; from any other source None is kept.
                    case ConditionType.None:
                        if (gateway != null)
                        {
                            sequenceFlow.ConditionType = ConditionType.Expression;
                        }
                        break;
                    // A Default flow leaving an activity stays Default. From a gateway it stays
                    // Default only if the gateway already names a flow with this Id as its
                    // default, and otherwise it becomes Expression. From any other source it falls
                    // back to None.
                    case ConditionType.Default:
                        if (activity != null)
                        {
                        }
                        else if (gateway != null)
                        {
                            // Example: the gateway's default flow has Id A. If this flow is A, the
                            // gateway's reference is refreshed to this very instance. If this flow
                            // is B, the flow is demoted to Expression and the gateway keeps A.
                            if (gateway.DefaultSequenceFlow != null && gateway.DefaultSequenceFlow.Id.CompareTo(sequenceFlow.Id) == 0)
                            {
                                gateway.DefaultSequenceFlow = sequenceFlow;
                            }
                            else
                            {
                                sequenceFlow.ConditionType = ConditionType.Expression;
                            }
                        }
                        else
                        {
                            sequenceFlow.ConditionType = ConditionType.None;
                        }
                        break;
                    case ConditionType.Expression:
                        // A condition is kept only when the flow leaves an activity or a
                        // default-capable gateway; anything else is reset to None.
                        if (activity == null && gateway == null)
                        {
                            sequenceFlow.ConditionType = ConditionType.None;
                        }
                        break;
                    default:
                        break;
                }
            }
        }
        #endregion

        #region RemoveIncomingAndOutgoingSequenceFlowReferences(SequenceFlow sequenceFlow)
        /// <summary>
        /// Used when a flow is deleted, as the counterpart of
        /// UpdateIncomingAndOutgoingSequenceFlowReferences. It removes the flow by Id from the
        /// lists of both endpoints and clears the source gateway's default if that default was this
        /// flow, so neither endpoint keeps a reference to the removed flow.
        /// </summary>
        public static void RemoveIncomingAndOutgoingSequenceFlowReferences(SequenceFlow sequenceFlow)
        {
            //Update outgoing sequence flows
            FlowNode source = sequenceFlow.Source as FlowNode;
            if (source != null)
            {
                source.OutgoingSequenceFlows.RemoveAll(flow => flow.Id == sequenceFlow.Id);

                //Remove default sequence flow
                IGatewayWithDefaultSequenceFlow gateway = source as IGatewayWithDefaultSequenceFlow;
                // The comparison is by Id, not by reference, so a different instance with the same
                // Id still clears the default.
                if (gateway != null && gateway.DefaultSequenceFlow != null)
                {
                    if (gateway.DefaultSequenceFlow.Id.CompareTo(sequenceFlow.Id) == 0)
                    {
                        gateway.DefaultSequenceFlow = null;
                    }
                }
            }

            //Update incoming sequence flows
            FlowNode target = sequenceFlow.Target as FlowNode;
            // Targets that are not FlowNodes keep no incoming list here and are skipped.
            if (target != null)
            {
                target.IncomingSequenceFlows.RemoveAll(flow => flow.Id == sequenceFlow.Id);
            }
        }
        #endregion

        #region Move(GraphicalElementBase element, float dx, float dy)
        /// <summary>
        /// Moves the specified element.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="dx">The dx.</param>
        /// <param name="dy">The dy.</param>
        public static void Move(GraphicalElementBase element, float dx, float dy)
        {
            //Actualizamos la posicion del elemento
            element.GraphicalProperties.X += dx;
            // The shape's box moves by the exact float deltas.
            element.GraphicalProperties.Y += dy;

            //Actualizamos la posicion del texto
            PointF textLocation = element.GraphicalProperties.TextLocation;
            // A text location of exactly (0, 0) counts as empty and is not moved; any other
            // location moves with the element.
            if (!textLocation.IsEmpty)
            {
                element.GraphicalProperties.TextLocation = new PointF(element.GraphicalProperties.TextLocation.X + dx, element.GraphicalProperties.TextLocation.Y + dy);
            }

            //Actualizamos las coordenadas de cada punto del elemento
            if (element is IConnectingObject)
            {
                IConnectingObject connector = (IConnectingObject)element;
                // Connector points move by deltas rounded with Convert.ToInt32, which rounds to
                // the nearest integer with ties going to the even one. With dx = 2.5 the points
                // move by 2 and with dx = 3.5 by 4, while the box above moves by the unrounded
                // value.
                List<PointF> newPoints = MovePoints(connector.Points, Convert.ToInt32(dx), Convert.ToInt32(dy));
                // The existing list is cleared and refilled rather than replaced, so any code
                // holding connector.Points sees the new coordinates.
                connector.Points.Clear();
                connector.Points.AddRange(newPoints);
            }
        }
        #endregion

        #region Move(List<GraphicalElementBase> elements, float dx, float dy)
        /// <summary>
        /// Moves the specified elements.
        /// </summary>
        /// <param name="elements">The elements.</param>
        /// <param name="dx">The dx.</param>
        /// <param name="dy">The dy.</param>
        public static void Move(List<GraphicalElementBase> elements, float dx, float dy)
        {
            // Each element is shifted on its own; connectors in the list move by their points and
            // are not rerouted toward the shapes.
            foreach (GraphicalElementBase element in elements)
            {
                Move(element, dx, dy);
            }
        }
        #endregion

        #region Move(Participant participant, float dx, float dy)
        public static void Move(Participant participant, float dx, float dy)
        {
            // Only the pool's box and the elements listed in its process's GraphicalElements are
            // shifted, all by the same deltas.
            participant.GraphicalProperties.X += dx;
            participant.GraphicalProperties.Y += dy;

            foreach (GraphicalElementBase element in participant.Process.GraphicalElements)
            {
                Move(element, dx, dy);
            }
        }
        #endregion

        #region MovePoints(List<PointF> points, int dx, int dy)
        /// <summary>
        /// Moves the points.
        /// </summary>
        /// <param name="points">The points.</param>
        /// <param name="dx">The dx.</param>
        /// <param name="dy">The dy.</param>
        /// <returns></returns>
        public static List<PointF> MovePoints(List<PointF> points, int dx, int dy)
        {
            // Returns a new list and leaves the input as it was; for example (10, 20) with dx = 5
            // and dy = -5 becomes (15, 15).
            List<PointF> newPoints = new List<PointF>();
            foreach (PointF point in points)
            {
                newPoints.Add(new PointF(point.X + dx, point.Y + dy));
            }
            return newPoints;
        }
        #endregion

        #region Translate(BaseElementEventArgs args, DiagramModel model, ElementManager elementManager, PointF minPoint, SizeF sizeToMove, bool isExpansionOperation)
        /// <summary>
        /// Translates the specified args.
        /// </summary>
        /// <param name="args">The args.</param>
        /// <param name="model">The model.</param>
        /// <param name="elementManager">The element manager.</param>
        /// <param name="minPoint">The min point.</param>
        /// <param name="sizeToMove">The size to move.</param>
        /// <param name="isExpansionOperation">if set to <c>true</c> [is expansion operation].</param>
        /// <returns></returns>
        public static bool Translate(BaseElementEventArgs args, DiagramModel model, ElementManager elementManager, PointF minPoint, SizeF sizeToMove, bool isExpansionOperation)
        {
            // Opens a gap of sizeToMove at minPoint. Inside a non-main pool it widens the pool,
            // grows the lane under the point, widens or shifts milestones and moves the other
            // elements. Elsewhere it shifts everything to the right of the point and everything
            // below it. It returns false if the diagram is missing, if any sub-translation fails,
            // or if anything throws, including an InvalidCastException on the lane path when args
            // is not a GraphicalElementEventArgs.
            try
            {
                // Diagrams is indexed by the diagram id; a null entry ends the call with false.
                Collaboration diagram = model.Diagrams[args.DiagramId];
                if (diagram == null)
                {
                    return false;
                }

                bool translate = true;
                // The pool-aware path applies only at diagram level; inside a subprocess the plain
                // shift further down is used.
                if (!args.SubProcessId.HasValue)
                {
                    //Si hacemos translate en la coordenada X y se encuentra dentro de un participant que no es default, aadimos más espacio
                    Participant participant = GetPoolFromLocation(diagram, minPoint);
                    // A point inside the main pool, or outside every pool (GetPoolFromLocation
                    // then returns the main pool), takes the plain path.
                    if (participant != null && !participant.IsMainParticipant)
                    {
                        //Primero hacemos translate del X
                        bool result = TranslateX(args, model, elementManager, minPoint.X, sizeToMove.Width, participant.GraphicalProperties.Y, participant.GraphicalProperties.Bottom);
                        // The TranslateX call just above is limited to the pool's own vertical
                        // band, from its Y to its Bottom, so elements in pools stacked above or
                        // below it stay where they are.
                        if (!result) { return result; }

                        //Actualizamos el ancho del pool
                        participant.GraphicalProperties.Width += sizeToMove.Width;

                        //Verificamos si debemos hacer el ajuste en todos los lanes
                        translate = false;
                        // Becomes true once a lane has grown. From then on, lanes lying wholly
                        // below the point are shifted down. This depends on lanes being visited
                        // from top to bottom: a lower lane visited before the growing one is not
                        // shifted. The flag is shared by all lane sets of the pool.
                        bool isAlreadAdded = false;
                        foreach (LaneSet laneset in participant.Process.LaneSets)
                        {
                            //Verificamos si el punto seleccionado est entre el pano
                            foreach (Lane lane in laneset.Lanes)
                            {
                                // Lane coordinates are relative to the pool, so the pool's Y is
                                // added before comparing with the global minPoint. Example: a pool
                                // at Y = 100 and a lane with Y = 40 and Bottom = 140 give top 140
                                // and bottom 240.
                                float top = participant.GraphicalProperties.Y + lane.GraphicalProperties.Y;
                                float bottom = participant.GraphicalProperties.Y + lane.GraphicalProperties.Bottom;

                                //Si el punto seleccionado est en la mitad del pano, entonces establecemos un nuevo tamao para ese lane
                                if (top < minPoint.Y && bottom > minPoint.Y)
                                {
                                    // A lane grows only if its new height is at least the Height
                                    // in args' GraphicalProperties. Example: a lane 100 high with
                                    // sizeToMove.Height 60 reaches 160, which is at least an args
                                    // height of 150, so the lane grows. The comparisons above are
                                    // strict, so a point lying exactly on a lane border grows no
                                    // lane.
                                    float newLaneSize = lane.GraphicalProperties.Height + sizeToMove.Height;
                                    if (newLaneSize >= ((GraphicalElementEventArgs)args).GraphicalProperties.Height)
                                    {
                                        lane.GraphicalProperties.Height += sizeToMove.Height;
                                        isAlreadAdded = true;
                                    }
                                }
                                else if (top > minPoint.Y)
                                {
                                    if (isAlreadAdded)
                                    {
                                        lane.GraphicalProperties.Y += sizeToMove.Height;
                                    }
                                }
                                // Every lane is stretched to the pool's new width minus its own X
                                // offset; for example a pool 800 wide and a lane at X = 50 give a
                                // lane width of 750.
                                lane.GraphicalProperties.Width = participant.GraphicalProperties.Width - lane.GraphicalProperties.X;
                            }
                        }

                        // The vertical shift and the pool's growth in height happen only if a lane
                        // grew or the caller asked for an expansion.
                        if (isAlreadAdded || isExpansionOperation)
                        {
                            //Hacemos translate del Y
                            result = TranslateY(args, model, elementManager, minPoint.Y, sizeToMove.Height, participant.GraphicalProperties.X, participant.GraphicalProperties.Right, participant.Id);
                            // TranslateY was given this pool's Id, so the pool being resized is
                            // not moved as a whole; its horizontal band is the pool's X to Right.
                            if (!result) { return result; }

                            //Actualizamos el alto del pool
                            participant.GraphicalProperties.Height += sizeToMove.Height;
                        }

                        //Verificar si se incrementa el ancho del milestone
                        foreach (Milestone milestone in participant.Milestones)
                        {
                            // Obtenemos cada punto del elemento en cordenadas globales
                            float left = participant.GraphicalProperties.X + milestone.GraphicalProperties.X;
                            // Milestones are pool-relative as well. A milestone straddling
                            // minPoint.X widens by the inserted width, one starting to the right
                            // of it shifts by that width, and every milestone is set to the pool's
                            // new full height.
                            float right = participant.GraphicalProperties.X + milestone.GraphicalProperties.Right;
                            if (left < minPoint.X && right > minPoint.X)
                            {
                                milestone.GraphicalProperties.Width += sizeToMove.Width;
                            }
                            else if (left > minPoint.X)
                            {
                                milestone.GraphicalProperties.X += sizeToMove.Width;
                            }
                            milestone.GraphicalProperties.Height = participant.GraphicalProperties.Height;
                        }

                        //Generamos el evento
                        GraphicalElementEventArgs commandArgs = new GraphicalElementEventArgs(CommandType.ChangeElementSize.ToString(), args.DiagramId);
                        // The pool's resize is reported as ChangeElementSize through
                        // OnCommandExecuted, carrying the pool's updated properties.
                        commandArgs.GraphicalElement = participant;
                        commandArgs.GraphicalProperties = participant.GraphicalProperties;
                        elementManager.OnCommandExecuted(commandArgs);
                    }
                }

                // Plain path: first everything from minPoint.Y downward is shifted right, then
                // everything from minPoint.X rightward is shifted down. float.MaxValue leaves each
                // band open-ended.
                if (translate)
                {
                    //Hacemos translate en las X's
                    bool result = TranslateX(args, model, elementManager, minPoint.X, sizeToMove.Width, minPoint.Y, float.MaxValue);
                    // The horizontal shift runs first; if it fails, the vertical shift is not
                    // attempted.
                    if (!result) { return result; }

                    //Hacemos translate en las Y's
                    result = TranslateY(args, model, elementManager, minPoint.Y, sizeToMove.Height, minPoint.X, float.MaxValue);
                    if (!result) { return result; }
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        #endregion

        #region TranslateX(BaseElementEventArgs args, DiagramModel model, ElementManager elementManager, float minX, float distX, float minY, float maxY)
        /// <summary>
        /// Translates the X.
        /// </summary>
        /// <param name="args">The args.</param>
        /// <param name="model">The model.</param>
        /// <param name="elementManager">The element manager.</param>
        /// <param name="minX">The minimum X.</param>
        /// <param name="distX">The distance X.</param>
        /// <param name="minY">The minimum Y.</param>
        /// <param name="maxY">The maximum Y.</param>
        /// <returns></returns>
        public static bool TranslateX(BaseElementEventArgs args, DiagramModel model, ElementManager elementManager, float minX, float distX, float minY, float maxY)
        {
            // Collects everything that lies right of minX inside the vertical band minY..maxY and
            // shifts it by distX through one TranslateElementsCommand, returning that command's
            // result. A missing diagram or subprocess, or any exception, gives false.
            try
            {
                Collaboration diagram = model.Diagrams[args.DiagramId];
                if (diagram == null)
                {
                    return false;
                }

                //Get the sub process
                SubProcess subProcess = null;
                // When SubProcessId is set, only the subprocess's own elements are candidates, and
                // an unknown id ends the call with false.
                if (args.SubProcessId.HasValue)
                {
                    subProcess = BPMN20ModelUtil.GetSubProcess(diagram, args.SubProcessId.Value);
                    if (subProcess == null)
                    {
                        return false;
                    }
                }

                //Get the elements to translate selection
                List<GraphicalElementBase> elementsToTranslate = new List<GraphicalElementBase>();
                GraphicalProperties graphicalProperties = null;
                if (subProcess == null)
                {
                    //Verify the point is in some swimlane
                    foreach (Participant participant in diagram.Participants)
                    {
                        bool added = false;
                        // A non-main pool that overlaps the region is moved as one unit: the pool
                        // and all its process elements are added without being tested one by one.
                        if (!participant.IsMainParticipant)
                        {
                            graphicalProperties = participant.GraphicalProperties;
                            // AreSegmentsIntersected uses strict comparisons, so the pool's span
                            // must do more than touch the range at an end. Example: minX = 300 and
                            // a pool spanning 100..500 overlap, because 100 < 300 < 500.
                            if (AreSegmentsIntersected(minX, float.MaxValue, graphicalProperties.X, graphicalProperties.Right) && AreSegmentsIntersected(minY, maxY, graphicalProperties.Y, graphicalProperties.Bottom))
                            {
                                //Verificamos si debemos hacer el ajuste en todos los lanes
                                elementsToTranslate.Add(participant);
                                foreach (GraphicalElementBase baseElement in participant.Process.GraphicalElements)
                                {
                                    elementsToTranslate.Add(baseElement);
                                }
                                added = true;
                            }
                        }

                        // For the main pool, and for pools outside the region, each element is
                        // tested individually.
                        if (!added)
                        {
                            foreach (GraphicalElementBase baseElement in participant.Process.GraphicalElements)
                            {
                                IConnectingObject connector = baseElement as IConnectingObject;
                                if (connector != null)
                                {
                                    // A connector is judged by its first point alone, passed as a
                                    // zero-length segment. It counts only when that point lies
                                    // strictly inside both ranges, so a first point exactly at
                                    // minX is not picked up.
                                    if (connector.Points.Count > 0 && AreSegmentsIntersected(minX, float.MaxValue, connector.Points[0].X, connector.Points[0].X) && AreSegmentsIntersected(minY, maxY, connector.Points[0].Y, connector.Points[0].Y))
                                    {
                                        elementsToTranslate.Add(baseElement);
                                    }
                                }
                                else
                                {
                                    graphicalProperties = baseElement.GraphicalProperties;
                                    if (AreSegmentsIntersected(minX, float.MaxValue, graphicalProperties.X, graphicalProperties.Right) && AreSegmentsIntersected(minY, maxY, graphicalProperties.Y, graphicalProperties.Bottom))
                                    {
                                        elementsToTranslate.Add(baseElement);
                                    }
                                }
                            }
                        }
                    }

                    //Verify if there are artifact
                    foreach (Artifact artifact in diagram.Artifacts)
                    {
                        // Diagram-level artifacts, which belong to no process, are tested with the
                        // same box overlap.
                        graphicalProperties = artifact.GraphicalProperties;
                        if (AreSegmentsIntersected(minX, float.MaxValue, graphicalProperties.X, graphicalProperties.Right) && AreSegmentsIntersected(minY, maxY, graphicalProperties.Y, graphicalProperties.Bottom))
                        {
                            elementsToTranslate.Add(artifact);
                        }
                    }
                }
                else
                {
                    // Inside a subprocess the same per-element rules apply to its direct children.
                    foreach (GraphicalElementBase subProcessElement in subProcess.GraphicalElements)
                    {
                        IConnectingObject connector = subProcessElement as IConnectingObject;
                        if (connector != null)
                        {
                            if (connector.Points.Count > 0 && AreSegmentsIntersected(minX, float.MaxValue, connector.Points[0].X, connector.Points[0].X) && AreSegmentsIntersected(minY, maxY, connector.Points[0].Y, connector.Points[0].Y))
                            {
                                elementsToTranslate.Add(subProcessElement);
                            }
                        }
                        else
                        {
                            graphicalProperties = subProcessElement.GraphicalProperties;
                            if (AreSegmentsIntersected(minX, float.MaxValue, graphicalProperties.X, graphicalProperties.Right) && AreSegmentsIntersected(minY, maxY, graphicalProperties.Y, graphicalProperties.Bottom))
                            {
                                elementsToTranslate.Add(subProcessElement);
                            }
                        }
                    }
                }

                // DeltaY is 0, so only horizontal positions change. SubProcessId is passed on so
                // the command works in the same container.
                TranslateElementsEventArgs commandArgs = new TranslateElementsEventArgs(CommandType.TranslateElements.ToString(), args.DiagramId);
                commandArgs.SubProcessId = args.SubProcessId;
                commandArgs.DeltaX = distX;
                commandArgs.DeltaY = 0;
                commandArgs.Elements.AddRange(elementsToTranslate);
                // AddRange copied the references into the command's own list, so clearing the
                // local list leaves the command's list intact.
                elementsToTranslate.Clear();

                TranslateElementsCommand translate = new TranslateElementsCommand(commandArgs, model, elementManager);
                // The command performs the movement and decides the result; this method only
                // selects the elements.
                return translate.Execute();
            }
            catch (Exception)
            {
                return false;
            }
        }
        #endregion

        #region TranslateY(BaseElementEventArgs args, DiagramModel model, ElementManager elementManager, float minY, float distY, float minX, float maxX)
        /// <summary>
        /// Translates the Y.
        /// </summary>
        /// <param name="args">The args.</param>
        /// <param name="model">The model.</param>
        /// <param name="elementManager">The element manager.</param>
        /// <param name="minY">The minimum Y.</param>
        /// <param name="distY">The distance Y.</param>
        /// <param name="minX">The minimum X.</param>
        /// <param name="maxX">The maximum X.</param>
        /// <returns></returns>
        public static bool TranslateY(BaseElementEventArgs args, DiagramModel model, ElementManager elementManager, float minY, float distY, float minX, float maxX, Guid? participantId = null)
        {
            // Vertical counterpart of TranslateX: it picks what lies below minY within the
            // horizontal band minX..maxX and shifts it by distY. The optional participantId names
            // a pool that Translate is resizing; that pool is excluded from whole-pool moves and
            // is handed to the command as LockedElement.
            try
            {
                Collaboration diagram = model.Diagrams[args.DiagramId];
                if (diagram == null)
                {
                    return false;
                }

                //Get the sub process
                SubProcess subProcess = null;
                if (args.SubProcessId.HasValue)
                {
                    subProcess = BPMN20ModelUtil.GetSubProcess(diagram, args.SubProcessId.Value);
                    if (subProcess == null)
                    {
                        return false;
                    }
                }

                //Get the elements to translate selection
                List<GraphicalElementBase> elementsToTranslate = new List<GraphicalElementBase>();
                GraphicalProperties graphicalProperties = null;
                if (subProcess == null)
                {
                    //Verify the point is in some swimlane
                    foreach (Participant participant in diagram.Participants)
                    {
                        bool added = false;
                        if (!participant.IsMainParticipant)
                        {
                            graphicalProperties = participant.GraphicalProperties;
                            // Equals on the nullable Guid compares the contained value, so this is
                            // true only for the pool that Translate is resizing.
                            bool sourceParticipant = (participantId.HasValue && participantId.Equals(participant.Id));
                            // The resized pool is never moved as a unit. Because added then stays
                            // false, its own elements below minY are still tested one by one
                            // further down and shift down inside the growing pool.
                            if (AreSegmentsIntersected(minY, float.MaxValue, graphicalProperties.Y, graphicalProperties.Bottom) && !sourceParticipant)
                            {
                                // Besides a strict overlap, a pool whose left edge lies in [minX,
                                // maxX], ends included, also qualifies. For example, a band
                                // 100..400 and a pool spanning exactly 100..400 fail the strict
                                // test but pass this one.
                                if (AreSegmentsIntersected(minX, maxX, graphicalProperties.X, graphicalProperties.Right) || (graphicalProperties.X >= minX && graphicalProperties.X <= maxX))
                                {
                                    //Verificamos si debemos hacer el ajuste en todos los lanes
                                    elementsToTranslate.Add(participant);
                                    foreach (GraphicalElementBase baseElement in participant.Process.GraphicalElements)
                                    {
                                        elementsToTranslate.Add(baseElement);
                                    }
                                    added = true;
                                }                                
                            }
                        }

                        if (!added)
                        {
                            foreach (GraphicalElementBase baseElement in participant.Process.GraphicalElements)
                            {
                                IConnectingObject connector = baseElement as IConnectingObject;
                                if (connector != null)
                                {
                                    // As in TranslateX, a connector is selected only when its
                                    // first point lies strictly inside both ranges.
                                    if (connector.Points.Count > 0 && AreSegmentsIntersected(minY, float.MaxValue, connector.Points[0].Y, connector.Points[0].Y) && AreSegmentsIntersected(minX, maxX, connector.Points[0].X, connector.Points[0].X))
                                    {
                                        elementsToTranslate.Add(baseElement);
                                    }
                                }
                                else
                                {
                                    graphicalProperties = baseElement.GraphicalProperties;
                                    // A shape must overlap both the open-ended vertical range and
                                    // the horizontal band.
                                    if (AreSegmentsIntersected(minY, float.MaxValue, graphicalProperties.Y, graphicalProperties.Bottom) && AreSegmentsIntersected(minX, maxX, graphicalProperties.X, graphicalProperties.Right))
                                    {
                                        elementsToTranslate.Add(baseElement);
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    foreach (GraphicalElementBase element in subProcess.GraphicalElements)
                    {
                        IConnectingObject connector = element as IConnectingObject;
                        if (connector != null)
                        {
                            if (connector.Points.Count > 0 && AreSegmentsIntersected(minY, float.MaxValue, connector.Points[0].Y, connector.Points[0].Y) && AreSegmentsIntersected(minX, maxX, connector.Points[0].X, connector.Points[0].X))
                            {
                                elementsToTranslate.Add(element);
                            }
                        }
                        else
                        {
                            graphicalProperties = element.GraphicalProperties;
                            if (AreSegmentsIntersected(minY, float.MaxValue, graphicalProperties.Y, graphicalProperties.Bottom) && AreSegmentsIntersected(minX, maxX, graphicalProperties.X, graphicalProperties.Right))
                            {
                                elementsToTranslate.Add(element);
                            }
                        }
                    }
                }

                // DeltaX is 0 here. LockedElement carries participantId, which is null when the
                // caller gave none.
                TranslateElementsEventArgs commandArgs = new TranslateElementsEventArgs(CommandType.TranslateElements.ToString(), args.DiagramId);
                commandArgs.SubProcessId = args.SubProcessId;
                commandArgs.DeltaX = 0;
                commandArgs.DeltaY = distY;
                commandArgs.LockedElement = participantId; 
                commandArgs.Elements.AddRange(elementsToTranslate);
                elementsToTranslate.Clear();

                TranslateElementsCommand translate = new TranslateElementsCommand(commandArgs, model, elementManager);
                // The command's result becomes this method's result.
                return translate.Execute();
            }
            catch (Exception)
            {
                return false;
            }
        }
        #endregion

        #region VerifyElementGroup(ElementCollection<Artifact> artifacts, GraphicalElementBase element)
        /// <summary>
        /// Keeps the group membership of one element in line with geometry. For each Group artifact
        /// in the collection, the element is removed if it has left the group's area and added if
        /// it now lies inside. Groups, processes, lanes, milestones and sequence flows are never
        /// handled here. An element can end up in several overlapping groups.
        /// </summary>
        public static void VerifyElementGroup(ElementCollection<Artifact> artifacts, GraphicalElementBase element)
        {
            if (element.ElementType != ElementType.Group && element.ElementType != ElementType.Process && element.ElementType != ElementType.Lane && element.ElementType != ElementType.Milestone && element.ElementType != ElementType.SequenceFlow)
            {
                //Primero buscamos el grupo que debera contener al elemento
                foreach (Artifact artifact in artifacts)
                {
                    if (artifact.ArtifactType == ArtifactType.Group)
                    {
                        Group group = (Group)artifact;
                        if (group.GraphicalElements.Contains(element))
                        {
                            //Verificamos que siga dentro del grupo
                            if (!BPMN20ModelUtil.IsElementInContainer(element, group))
                            {
                                // The element has moved out of this group's area.
                                group.GraphicalElements.Remove(element);
                            }
                        }
                        else
                        {
                            if (BPMN20ModelUtil.IsElementInContainer(element, group))
                            {
                                // The element has moved into this group's area.
                                group.GraphicalElements.Add(element);
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region AddDefaultLaneAndMilestone(ElementManager elementManager, Collaboration diagram, Participant participant)
        /// <summary>
        /// Adds the default lane and milestone.
        /// </summary>
        /// <param name="elementManager">The element manager.</param>
        /// <param name="participant">The participant.</param>
        public static void AddDefaultLaneAndMilestone(ElementManager elementManager, Collaboration diagram, Participant participant)
        {
            //Verify previous swimlanes
            if (participant.Process.LaneSets.Count == 0)
            {
                //El tamao de un elemento Lane es siempre de le tamao del pool menos el espacio que ocupara el header
                ElementDescriptor lane = new ElementDescriptor();
                // Only a pool with no lane set at all gets a default lane. The lane is created by
                // issuing an AddElement command through ExecuteCommand, with NewContainerId
                // placing it inside the pool.
                lane.Type = ElementType.Lane;

                // The lane sits 50 units right of the pool's left edge, in pool-relative
                // coordinates, and fills the rest; a pool 600 by 200 gets a lane at (50, 0) sized
                // 550 by 200.
                float headerWidth = 50;
                // Starts from a new Lane's default properties so their other settings are kept;
                // only location and size are overridden.
                GraphicalProperties graphicalProperties = new Lane().DefaultGraphicalProperties;
                graphicalProperties.Location = new PointF(headerWidth, 0);
                graphicalProperties.Size = new SizeF(participant.GraphicalProperties.Width - headerWidth, participant.GraphicalProperties.Height);

                GraphicalElementEventArgs createLaneArgs = new GraphicalElementEventArgs(CommandType.AddElement.ToString(), diagram.Id);
                createLaneArgs.ElementType = lane;
                createLaneArgs.GraphicalProperties = graphicalProperties;
                createLaneArgs.NewContainerId = participant.Id;
                elementManager.ExecuteCommand(createLaneArgs);
            }

            //Verify previos milestones
            if (participant.Milestones.Count == 0)
            {
                //El tamao del milestone es siempre de le tamao del pool menos el espacio que ocupara el header
                ElementDescriptor milestone = new ElementDescriptor();
                // A milestone is created the same way when the pool has none, with the same
                // 50-unit offset and the same size.
                milestone.Type = ElementType.Milestone;

                float headerWidth = 50;
                GraphicalProperties graphicalProperties = new Milestone().DefaultGraphicalProperties;
                graphicalProperties.Location = new PointF(headerWidth, 0);
                graphicalProperties.Size = new SizeF(participant.GraphicalProperties.Width - headerWidth, participant.GraphicalProperties.Height);

                GraphicalElementEventArgs createElementArgs = new GraphicalElementEventArgs(CommandType.AddElement.ToString());
                createElementArgs.DiagramId = diagram.Id;
                createElementArgs.ElementType = milestone;
                createElementArgs.GraphicalProperties = graphicalProperties;
                createElementArgs.NewContainerId = participant.Id;
                elementManager.ExecuteCommand(createElementArgs);
            }
        }
        #endregion

        #region CreateMainParticipant()
        /// <summary>
        /// Creates the main participant.
        /// </summary>
        /// <returns></returns>
        public static Participant CreateMainParticipant()
        {
            // Builds a detached main pool with fresh Ids for the pool and for its new process,
            // both named with the localized main-pool label; it is not added to any diagram here.
            Participant mainParticipant = new Participant();
            mainParticipant.Id = Guid.NewGuid();
            mainParticipant.IsMainParticipant = true;
            mainParticipant.DisplayName = Resources.General.PropertiesStrings.MainPool;
            mainParticipant.Process = new BusinessEntities.BPMN20.Process();
            mainParticipant.Process.Id = Guid.NewGuid();
            mainParticipant.Process.DisplayName = Resources.General.PropertiesStrings.MainPool;
            return mainParticipant;
        }
        #endregion

        #region FindParticipantAddedElements(Collaboration diagram, Participant participant)
        /// <summary>
        /// Finds the participant added elements.
        /// </summary>
        /// <param name="diagram">The diagram.</param>
        /// <param name="participant">The participant.</param>
        public static void FindParticipantAddedElements(Collaboration diagram, Participant participant)
        {
            // Moves every element of the main pool that now lies inside participant into
            // participant's process. Nothing happens if the diagram has no main pool.
            Participant mainParticipant = BPMN20ModelUtil.GetDiagramMainParticipant(diagram);
            if (mainParticipant != null)
            {
                // GetContainerAddedElements returns a separate list, so the main pool's
                // collections can be changed inside the loop.
                List<GraphicalElementBase> elements = GetContainerAddedElements(participant, mainParticipant.Process.GraphicalElements);
                foreach (GraphicalElementBase element in elements)
                {
                    // Each element belongs either to FlowElements or to Artifacts; anything that
                    // is not a FlowElement is cast to Artifact.
                    if (element is FlowElement)
                    {
                        mainParticipant.Process.FlowElements.Remove((FlowElement)element);
                        participant.Process.FlowElements.Add((FlowElement)element);
                    }
                    else
                    {
                        mainParticipant.Process.Artifacts.Remove((Artifact)element);
                        participant.Process.Artifacts.Add((Artifact)element);
                    }
                }
            }
        }
        #endregion

        #region FindParticipantRemovedElements(Collaboration diagram, Participant participant)
        /// <summary>
        /// Finds the participant removed elements.
        /// </summary>
        /// <param name="diagram">The diagram.</param>
        /// <param name="participant">The participant.</param>
        public static void FindParticipantRemovedElements(Collaboration diagram, Participant participant)
        {
            // Elements of participant that no longer lie inside it are moved to the pool chosen by
            // GetParticipantFromElement, which is the main pool when no other pool contains them.
            List<GraphicalElementBase> elements = GetContainerRemovedElements(participant, participant.Process.GraphicalElements);
            Participant newParticipant;
            foreach (GraphicalElementBase element in elements)
            {
                //Obtenemos el participant correspondiente a la posicion del elemento
                newParticipant = GetParticipantFromElement(diagram, element);
                // An element whose owner resolves to the same pool, or to no pool at all, stays
                // where it is.
                if (newParticipant != null && newParticipant != participant)
                {
                    if (element is FlowElement)
                    {
                        participant.Process.FlowElements.Remove((FlowElement)element);
                        newParticipant.Process.FlowElements.Add((FlowElement)element);
                    }
                    else
                    {
                        participant.Process.Artifacts.Remove((Artifact)element);
                        newParticipant.Process.Artifacts.Add((Artifact)element);
                    }
                }
            }
            elements.Clear();
        }
        #endregion

        #region GetParticipantFromElement(Collaboration diagram, GraphicalElementBase element)
        /// <summary>
        /// Gets the participant from element.
        /// </summary>
        /// <param name="diagram">The diagram.</param>
        /// <param name="element">The element.</param>
        /// <returns></returns>
        public static Participant GetParticipantFromElement(Collaboration diagram, GraphicalElementBase element)
        {
            // Returns the first non-main pool, in diagram order, whose area contains the element.
            // Otherwise it returns the main pool, or null if the diagram has none.
            Participant pool = null;
            Participant mainPool = null;
            foreach (Participant participant in diagram.Participants)
            {
                if (participant.IsMainParticipant)
                {
                    mainPool = participant;
                }
                else if (BPMN20ModelUtil.IsElementInContainer(element, participant))
                {
                    pool = participant;
                    // Stopping here makes overlapping pools resolve to the earliest one, whereas
                    // GetPoolFromLocation keeps the last matching pool.
                    break;
                }
            }

            if (pool == null)
            {
                pool = mainPool;
            }
            return pool;
        }
        #endregion

        #region VerifyElementParticipant(Collaboration diagram, Participant actualParticipant, GraphicalElementBase element)
        /// <summary>
        /// Verifies the element participant and moves it to the correct one if necessary.
        /// </summary>
        /// <param name="diagram">The diagram.</param>
        /// <param name="actualParticipant">The participant that currently holds the element.</param>
        /// <param name="element">The element to verify.</param>
        public static void VerifyElementParticipant(Collaboration diagram, Participant actualParticipant, GraphicalElementBase element)
        {
            // Moves a single element between pools' process lists when its position shows it
            // belongs elsewhere. The caller must pass the pool that currently holds it, because
            // Remove is called on that pool's lists.
            Participant correctParticipant = GetParticipantFromElement(diagram, element);
            if (actualParticipant != correctParticipant && correctParticipant != null)
            {
                if (element is FlowElement)
                {
                    actualParticipant.Process.FlowElements.Remove((FlowElement)element);
                    correctParticipant.Process.FlowElements.Add((FlowElement)element);
                }
                else
                {
                    actualParticipant.Process.Artifacts.Remove((Artifact)element);
                    correctParticipant.Process.Artifacts.Add((Artifact)element);
                }
            }
        }
        #endregion

        #region AddDefaultSimulationScenario(BPSimData pafData)

        /// <summary>
        /// Appends one scenario to the scenario list of the BPSimData passed in, keeping existing
        /// scenarios. It is named with the localized scenario label followed by 1 and gets fresh,
        /// empty ScenarioParameters.
        /// </summary>
        public static void AddDefaultSimulationScenario(BPSimData pafData)
        {
            Scenario simulationScenario = new Scenario();
            simulationScenario.Name = String.Format("{0} 1", Resources.Simulation.Messages.ScenarioManagement_Scenario);
            simulationScenario.ScenarioParameters = new ScenarioParameters();
            pafData.Scenarios.Add(simulationScenario);
        }

        #endregion AddDefaultSimulationScenario(BPSimData pafData)

        #region CreateDiagramCopy(DiagramModel model, Collaboration originalDiagram)

        /// <summary>
        /// Deep-copies a collaboration under new Ids and carries over its extended attributes,
        /// presentation actions and files. The old Id of every copied element is mapped to its new
        /// Id in mappingGuids, and the later steps copy data only for Ids found in that map.
        /// Dictionary.Add throws if the same old Id is met twice. Attribute values and actions are
        /// registered in the model under the copy's new Id, but the returned diagram itself is not
        /// added to model.Diagrams here.
        /// </summary>
        public static Collaboration CreateDiagramCopy(DiagramModel model, Collaboration originalDiagram)
        {
            // Maps each original element Id to the Id of its copy.
            Dictionary<Guid, Guid> mappingGuids = new Dictionary<Guid, Guid>();

            //Copiamos el diagrama original
            Collaboration newDiagram = (Collaboration)originalDiagram.Clone();
            // The new Id keeps the copy apart from the original in every per-diagram store used
            // below: attributes, actions and folders.
            newDiagram.Id = Guid.NewGuid();

            //Copiamos los elementos que esten en el diagrama principal pero fuera del participant
            foreach (Artifact artifact in originalDiagram.Artifacts)
            {
                // Diagram-level artifacts, which sit outside any pool, get new Ids and are mapped.
                Artifact newArtifact = (Artifact)artifact.Clone();
                newArtifact.Id = Guid.NewGuid();
                mappingGuids.Add(artifact.Id, newArtifact.Id);
                newDiagram.Artifacts.Add(newArtifact);
            }

            //Copiamos cada participante
            foreach (Participant participant in originalDiagram.Participants)
            {
                // Each pool is cloned under a new Id. Milestones get new Ids in place on the
                // clone, paired index by index with the original's list.
                Participant newParticipant = (Participant)participant.Clone();
                newParticipant.Id = Guid.NewGuid();
                mappingGuids.Add(participant.Id, newParticipant.Id);

                for (int index = 0; index < newParticipant.Milestones.Count; index++)
                {
                    newParticipant.Milestones[index].Id = Guid.NewGuid();
                    // This relies on the cloned milestone list having the same order and count as
                    // the original.
                    mappingGuids.Add(participant.Milestones[index].Id, newParticipant.Milestones[index].Id);
                }

                // Lane sets are rebuilt as new LaneSet objects holding lane clones with new Ids,
                // each of which is mapped.
                foreach (LaneSet originalLaneSet in participant.Process.LaneSets)
                {
                    LaneSet newLaneSet = new LaneSet();
                    foreach (Lane lane in originalLaneSet.Lanes)
                    {
                        Lane newLane = (Lane)lane.Clone();
                        newLane.Id = Guid.NewGuid();
                        newLaneSet.Lanes.Add(newLane);
                        mappingGuids.Add(lane.Id, newLane.Id);
                    }
                    newParticipant.Process.LaneSets.Add(newLaneSet);
                }
                newDiagram.Participants.Add(newParticipant);

                // CopyElements copies the process elements; their groups go to the new diagram's
                // artifact list rather than to the pool's.
                List<GraphicalElementBase> sourceElements = participant.Process.GraphicalElements;
                ElementCollection<FlowElement> targetFlowElements = newParticipant.Process.FlowElements;
                ElementCollection<Artifact> targetArtifacts = newParticipant.Process.Artifacts;
                ElementCollection<Artifact> targetGroups = newDiagram.Artifacts;
                CopyElements(model, originalDiagram, newDiagram, sourceElements, targetFlowElements, targetArtifacts, targetGroups, mappingGuids);
            }

            //Copiamos la informacion extendida
            if (model.ExtendedAttributes.Values.ContainsKey(originalDiagram.Id))
            {
                // The original diagram's extended attribute values, grouped by element Id.
                DiagramAttributeValues originalValues = model.ExtendedAttributes.Values[originalDiagram.Id];
                if (originalValues != null)
                {
                    //Obtenemos el path de adjuntos del nuevo diagrama
                    string diagramAttachmentsPath = PersistenceUtil.GetFolderPath(model, newDiagram.Id, ModelerSpecialFolder.Attachments);

                    //Copiamos el valor de cada atributo del modelo
                    DiagramAttributeValues newDiagramValues = new DiagramAttributeValues();
                    // A fresh value store for the new diagram, filled in below.
                    model.ExtendedAttributes.Values.Add(newDiagram.Id, newDiagramValues);
                    foreach (ElementAttributeValues originalElementValues in originalValues)
                    {
                        // Values move across only for elements that were copied; values under
                        // unmapped Ids are dropped.
                        if (mappingGuids.ContainsKey(originalElementValues.ElementId))
                        {
                            Guid newElementId = mappingGuids[originalElementValues.ElementId];
                            ElementAttributeValues newElementValues = new ElementAttributeValues(newElementId);
                            newDiagramValues.Add(newElementValues);

                            //Copiamos el valor de cada atributo del elemento
                            foreach (ExtendedAttributeValue originalAttrValue in originalElementValues.Values)
                            {
                                //Clonamos el valor e insertamos
                                ExtendedAttributeValue newAttrValue = originalAttrValue.Clone();
                                // CopyAttachmentValueFiles later rewrites the paths of this clone,
                                // not of the original value.
                                newElementValues.Values.Add(newAttrValue);

                                //Verificamos si es un campo de tipo archivo para copiarlo de nuevo en la nueva carpeta
                                ExtendedAttribute<ElementType> attribute = model.ExtendedAttributes.Definitions[newAttrValue.ExtendedAttributeId];
                                // Definitions are looked up by attribute Id. If a definition is
                                // missing, the value is still copied but its files are left
                                // untouched.
                                if (attribute != null)
                                {
                                    //Copiamos todos los elementos de las tablas por separado
                                    if (attribute.AttributeType == ExtendedAttributeType.Table)
                                    {

                                        // Table values hold rows of cells, and each cell has its
                                        // own definition, so the attachments of every cell are
                                        // copied separately.
                                        foreach (TableRowValues row in newAttrValue.TableValues)
                                        {
                                            foreach (ExtendedAttributeValue valueTable in row)
                                            {
                                                ExtendedAttribute<ElementType> tableAttribute = model.ExtendedAttributes.Definitions[valueTable.ExtendedAttributeId];
                                                if (tableAttribute != null)
                                                {
                                                    // A cell whose definition is unknown keeps its value
                                                    // as cloned.
                                                    CopyAttachmentValueFiles(tableAttribute, valueTable, newElementId, diagramAttachmentsPath);
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        //Copiamos el archivo
                                        CopyAttachmentValueFiles(attribute, newAttrValue, newElementId, diagramAttachmentsPath);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            //Copiamos las acciones de los elementos
            if (model.PresentationActions.ContainsKey(originalDiagram.Id))
            {
                // Presentation actions are copied element by element. GetDiagramActions supplies
                // the action list for the new diagram.
                DiagramActions originalActions = model.PresentationActions[originalDiagram.Id];
                DiagramActions newActions = model.PresentationActions.GetDiagramActions(newDiagram.Id);
                // Action files are kept in each diagram's own Diagram folder.
                string originalDiagramPath = PersistenceUtil.GetFolderPath(model, originalDiagram.Id, ModelerSpecialFolder.Diagram);
                string newDiagramPath = PersistenceUtil.GetFolderPath(model, newDiagram.Id, ModelerSpecialFolder.Diagram);

                // The new diagram's folder is created first so that action files can be copied
                // into it.
                if (!System.IO.Directory.Exists(newDiagramPath))
                {
                    System.IO.Directory.CreateDirectory(newDiagramPath);
                }

                foreach (PresentationAction action in originalActions)
                {
                    if (mappingGuids.ContainsKey(action.ElementId))
                    {
                        PresentationAction newAction = (PresentationAction)CloneUtil.Clone(action);
                        newAction.ElementId = mappingGuids[action.ElementId];
                        // Only HTML message and web form actions stored as files carry a file. It
                        // is looked up in the original diagram's folder by the file name taken
                        // from Content.
                        if (newAction.Type == ActionType.HTMLMessage || newAction.Type == ActionType.WebForm)
                        {
                            if (newAction.TypeValue == ActionTypeValue.File)
                            {
                                string originalPath = System.IO.Path.Combine(originalDiagramPath, System.IO.Path.GetFileName(action.Content));
                                if (!System.IO.File.Exists(originalPath))
                                {
                                    // If the source file is missing, the whole action is dropped,
                                    // because continue skips the Add below.
                                    continue;
                                }
                                // The copy is named after the new element Id with the original
                                // extension, so page.html for element g becomes g.html in the new
                                // folder, overwriting any existing file there.
                                string newPath = System.IO.Path.Combine(newDiagramPath, newAction.ElementId.ToString() + System.IO.Path.GetExtension(action.Content));
                                System.IO.File.Copy(originalPath, newPath, true);
                                // Content now holds the full path of the copied file.
                                newAction.Content = newPath;
                            }
                        }
                        newActions.Add(newAction);
                    }
                }
            }

            return newDiagram;
        }

        #endregion CreateDiagramCopy(DiagramModel model, Collaboration originalDiagram)

        #region DeleteChildren(GraphicalElementEventArgs args, IFlowElementsContainer container, ElementManager elementManager)
        /// <summary>
        /// Deletes the children.
        /// </summary>
        /// <param name="args">The args.</param>
        /// <param name="container">The container.</param>
        /// <param name="elementManager">The element manager.</param>
        public static void DeleteChildren(GraphicalElementEventArgs args, IFlowElementsContainer container, ElementManager elementManager)
        {
            // Convenience overload that also empties the container's collections after reporting
            // them.
            DeleteChildren(args, container, elementManager, true);
        }

        /// <summary>
        /// Reports a RemoveElement command for every artifact and flow element of the container,
        /// depth first through expanded subprocesses, and then optionally clears the container.
        /// Each child gets a clone of args, so the caller's args object is never changed.
        /// </summary>
        public static void DeleteChildren(GraphicalElementEventArgs args, IFlowElementsContainer container, ElementManager elementManager, bool emptyChildren)
        {
            GraphicalElementEventArgs childArgs;
            foreach (GraphicalElementBase element in container.Artifacts)
            {
                // Artifacts are reported before flow elements.
                childArgs = (GraphicalElementEventArgs)args.Clone();
                childArgs.CommandName = CommandType.RemoveElement.ToString();
                childArgs.GraphicalElement = element;
                elementManager.OnCommandExecuted(childArgs);
            }

            // Sorts the container's own FlowElements list in place with the inverted comparer
            // before reporting, so the container keeps that order afterwards.
            container.FlowElements.Sort(new InvertedGraphicalElementComparer<FlowElement>());
            foreach (GraphicalElementBase element in container.FlowElements)
            {
                childArgs = (GraphicalElementEventArgs)args.Clone();
                childArgs.CommandName = CommandType.RemoveElement.ToString();
                childArgs.GraphicalElement = element;
                // An expanded subprocess reports its own children first, with SubProcessId set to
                // itself, and only then itself, so children are always reported before their
                // parent.
                if (element.ElementType == ElementType.ExpandedSubprocess)
                {
                    SubProcess subprocess = (SubProcess)element;
                    GraphicalElementEventArgs subprocessArgs = (GraphicalElementEventArgs)childArgs.Clone();
                    subprocessArgs.SubProcessId = subprocess.Id;
                    DeleteChildren(subprocessArgs, subprocess, elementManager, emptyChildren);
                }
                elementManager.OnCommandExecuted(childArgs);
            }

            // The flag is passed down through the recursion, so with emptyChildren set, nested
            // subprocesses are cleared as well. Lane sets remain but lose their lanes.
            if (emptyChildren)
            {
                container.FlowElements.Clear();
                container.Artifacts.Clear();
                foreach (LaneSet laneSet in container.LaneSets)
                {
                    laneSet.Lanes.Clear();
                }
            }
        }
        #endregion

        #region FindRemovedElements(Group group)
        /// <summary>
        /// Finds the removed elements.
        /// </summary>
        /// <param name="group">The group.</param>
        public static void FindRemovedElements(Group group)
        {
            // Loops over an array copy so that removing from the group's list does not disturb the
            // enumeration. Elements that left the group's area are removed; none are added.
            GraphicalElementBase[] elements = group.GraphicalElements.ToArray();
            foreach (GraphicalElementBase element in elements)
            {
                if (!BPMN20ModelUtil.IsElementInContainer(element, group))
                {
                    group.GraphicalElements.Remove(element);
                }
            }
        }
        #endregion

        #region GetContainerAddedElements(GraphicalElementBase container, List<GraphicalElementBase> graphicalElements)
        /// <summary>
        /// Gets the container added elements.
        /// </summary>
        /// <param name="container">The container.</param>
        /// <param name="graphicalElements">The graphical elements.</param>
        /// <returns></returns>
        public static List<GraphicalElementBase> GetContainerAddedElements(GraphicalElementBase container, List<GraphicalElementBase> graphicalElements)
        {
            // Filters the elements whose area lies in the container without changing anything and
            // returns them in a new list.
            List<GraphicalElementBase> elements = new List<GraphicalElementBase>();
            foreach (GraphicalElementBase element in graphicalElements)
            {
                //Let's verify if the element is a group and the container is a group to skip them
                if (container is Group && element is Group)
                {
                    // Groups are not nested: when the container is a group, other groups are never
                    // reported as inside it.
                    continue;
                }

                if (BPMN20ModelUtil.IsElementInContainer(element, container))
                {
                    elements.Add(element);
                }
            }
            return elements;
        }
        #endregion

        #region GetContainerRemovedElements(GraphicalElementBase container, List<GraphicalElementBase> graphicalElements)
        /// <summary>
        /// Gets the container removed elements.
        /// </summary>
        /// <param name="container">The container.</param>
        /// <param name="graphicalElements">The graphical elements.</param>
        /// <returns></returns>
        public static List<GraphicalElementBase> GetContainerRemovedElements(GraphicalElementBase container, List<GraphicalElementBase> graphicalElements)
        {
            // Complement of GetContainerAddedElements: it returns the elements not inside the
            // container, and no group-in-group exclusion applies.
            List<GraphicalElementBase> elements = new List<GraphicalElementBase>();
            foreach (GraphicalElementBase element in graphicalElements)
            {
                if (!BPMN20ModelUtil.IsElementInContainer(element, container))
                {
                    elements.Add(element);
                }
            }
            return elements;
        }
        #endregion

        #region GetElementTypePrireNorName(GraphicalElementBase element)
        /// <summary>
        /// Gets the type of the element's PrireNor name.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns></returns>
        public static string GetElementTypePrireNorName(GraphicalElementBase element)
        {
            //Default value
            string prireNorName = "Element";

            //Tasks
            if (element.ElementType == ElementType.AbstractTask || element.ElementType == ElementType.UserTask || element.ElementType == ElementType.ServiceTask || element.ElementType == ElementType.ManualTask || element.ElementType == ElementType.ReceiveTask || element.ElementType == ElementType.ScriptTask || element.ElementType == ElementType.SendTask || element.ElementType == ElementType.ServiceTask)
            {
                prireNorName = "Task";
            }

            //Gateways
            else if (element.ElementType == ElementType.ComplexGateway || element.ElementType == ElementType.EventBasedGateway || element.ElementType == ElementType.ExclusiveGateway || element.ElementType == ElementType.EventBasedGatewayExclusive || element.ElementType == ElementType.InclusiveGateway || element.ElementType == ElementType.ParallelGateway)
            {
                prireNorName = "Gateway";
            }

            //Start events
            else if (element.ElementType == ElementType.NoneStart || element.ElementType == ElementType.MessageStart || element.ElementType == ElementType.TimerStart || element.ElementType == ElementType.ConditionalStart || element.ElementType == ElementType.SignalStart || element.ElementType == ElementType.MultipleStart || element.ElementType == ElementType.ParallelMultipleStart || element.ElementType == ElementType.ErrorStart || element.ElementType == ElementType.EscalationStart || element.ElementType == ElementType.CompensationStart)
            {
                prireNorName = "StartEvent";
            }

            //Intermediate events
            else if (element.ElementType == ElementType.NoneIntermediate || element.ElementType == ElementType.CompensationIntermediate || element.ElementType == ElementType.ConditionalIntermediate || element.ElementType == ElementType.LinkIntermediate || element.ElementType == ElementType.LinkIntermediate || element.ElementType == ElementType.MessageIntermediate || element.ElementType == ElementType.MessageIntermediate || element.ElementType == ElementType.MultipleIntermediate || element.ElementType == ElementType.MultipleIntermediate || element.ElementType == ElementType.SignalIntermediate || element.ElementType == ElementType.SignalIntermediate || element.ElementType == ElementType.TimerIntermediate)
            {
                prireNorName = "IntermediateEvent";
            }

            //End events
            else if (element.ElementType == ElementType.NoneEnd || element.ElementType == ElementType.MessageEnd || element.ElementType == ElementType.ErrorEnd || element.ElementType == ElementType.EscalationEnd || element.ElementType == ElementType.CancelEnd || element.ElementType == ElementType.CompensationEnd || element.ElementType == ElementType.SignalEnd || element.ElementType == ElementType.TerminateEnd || element.ElementType == ElementType.MultipleEnd)
            {
                prireNorName = "EndEvent";
            }

            //Connectors
            else if (element.ElementType == ElementType.Association || element.ElementType == ElementType.SequenceFlow || element.ElementType == ElementType.MessageFlow || element.ElementType == ElementType.DataAssociation)
            {
                prireNorName = "Connector";
            }

            //Process
            else if (element.ElementType == ElementType.Process)
            {
                prireNorName = "Process";
            }

            //Lane
            else if (element.ElementType == ElementType.Lane)
            {
                prireNorName = "Lane";
            }

            //Milestone
            else if (element.ElementType == ElementType.Milestone)
            {
                prireNorName = "Milestone";
            }

            //DataObject
            else if (element.ElementType == ElementType.DataObject || element.ElementType == ElementType.DataStoreReference || element.ElementType == ElementType.DataInput || element.ElementType == ElementType.DataOutput || element.ElementType == ElementType.DataInput)
            {
                prireNorName = "DataObject";
            }

            //Group
            else if (element.ElementType == ElementType.Group)
            {
                prireNorName = "Group";
            }

            //Annotation
            else if (element.ElementType == ElementType.TextAnnotation)
            {
                prireNorName = "Annotation";
            }

            // The prefix that SetDefaultPrireNorName numbers. For example UserTask gives Task and
            // TimerStart gives StartEvent, while a type not listed in any branch, such as
            // ExpandedSubprocess, keeps Element, so the result is never null.
            return prireNorName;
        }
        #endregion

        #region GetElementTypeName(GraphicalElementBase element)
        /// <summary>
        /// Gets the name of the element type.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns></returns>
        public static string GetElementTypeName(GraphicalElementBase element)
        {
            // Null means there is no localized base name for this type, and SetDefaultText then
            // leaves the element's text alone. Any Task subclass matches by its type; the other
            // cases match by ElementType.
            string name = null;

            if (element is Task)
            {
                name = Resources.BusinessLogic.Messages.Task;
            }
            else if (element.ElementType == ElementType.Process)
            {
                name = Resources.BusinessLogic.Messages.Process;
            }
            else if (element.ElementType == ElementType.Lane)
            {
                name = Resources.General.ShapeTypeStrings.Lane;
            }
            else if (element.ElementType == ElementType.Milestone)
            {
                name = Resources.General.ShapeTypeStrings.Milestone;
            }
            return name;
        }
        #endregion

        #region GetElementByName(BaseElement container, string name, bool recursive)
        /// <summary>
        /// Gets the element by name.
        /// </summary>
        /// <param name="container">The container.</param>
        /// <param name="name">The name.</param>
        /// <returns></returns>
        public static GraphicalElementBase GetElementByName(BaseElement container, string name, bool recursive)
        {
            // Finds the first element whose DisplayName equals name, using String.Compare, which
            // is case- and culture-sensitive. For a collaboration, each pool is searched in order:
            // the pool's name, its lanes, its milestones, then its process elements. A pool
            // container skips its own name, a subprocess searches its elements, and any other
            // container yields null.
            if (container is Collaboration)
            {
                Collaboration diagram = (Collaboration)container;
                foreach (Participant participant in diagram.Participants)
                {
                    // Here CompareTo is called on name, so name must not be null.
                    if (name.CompareTo(participant.DisplayName) == 0)
                    {
                        return participant;
                    }

                    foreach (LaneSet laneSet in participant.Process.LaneSets)
                    {
                        foreach (Lane lane in laneSet.Lanes)
                        {
                            if (String.Compare(lane.DisplayName, name) == 0)
                            {
                                return lane;
                            }
                        }
                    }

                    foreach (Milestone milestone in participant.Milestones)
                    {
                        if (String.Compare(milestone.DisplayName, name) == 0)
                        {
                            return milestone;
                        }
                    }

                    // The recursive flag only controls descent into subprocesses within the
                    // process's element list.
                    GraphicalElementBase element = GetElementByName(participant.Process.GraphicalElements, name, recursive);
                    if (element != null)
                    {
                        return element;
                    }
                }
            }
            else if (container is SubProcess)
            {
                SubProcess subProcess = (SubProcess)container;
                return GetElementByName(subProcess.GraphicalElements, name, recursive);
            }
            else if (container is Participant)
            {
                Participant participant = (Participant)container;

                foreach (LaneSet laneSet in participant.Process.LaneSets)
                {
                    foreach (Lane lane in laneSet.Lanes)
                    {
                        if (String.Compare(lane.DisplayName, name) == 0)
                        {
                            return lane;
                        }
                    }
                }

                foreach (Milestone milestone in participant.Milestones)
                {
                    if (String.Compare(milestone.DisplayName, name) == 0)
                    {
                        return milestone;
                    }
                }
                return GetElementByName(participant.Process.GraphicalElements, name, recursive);
            }
            return null;
        }
        #endregion

        #region GetElementByName(List<GraphicalElementBase> elements, string name, bool recursive)
        /// <summary>
        /// Gets the element by name.
        /// </summary>
        /// <param name="elements">The elements.</param>
        /// <param name="name">The name.</param>
        /// <returns></returns>
        public static GraphicalElementBase GetElementByName(List<GraphicalElementBase> elements, string name, bool recursive)
        {
            foreach (GraphicalElementBase element in elements)
            {
                // Returns on the first match in list order. A subprocess's contents are searched
                // only after its own name failed to match, and only when recursive is set.
                if (String.Compare(element.DisplayName, name) == 0)
                {
                    return element;
                }
                else if (recursive && element is SubProcess)
                {
                    SubProcess subProcess = element as SubProcess;
                    // Goes through the container overload, which searches the subprocess's
                    // elements.
                    GraphicalElementBase subProcessElement = GetElementByName(subProcess, name, recursive);
                    if (subProcessElement != null)
                    {
                        return subProcessElement;
                    }
                }
            }
            return null;
        }
        #endregion

        #region GetElementByPrireNorName(BaseElement container, string prireNorName, bool recursive)
        /// <summary>
        /// Gets the element by PrireNor name.
        /// </summary>
        /// <param name="container">The container.</param>
        /// <param name="prireNorName">The prirenor name.</param>
        /// <param name="recursive">if set to <c>true</c> [recursive].</param>
        /// <returns></returns>
        public static GraphicalElementBase GetElementByPrireNorName(BaseElement container, string prireNorName, bool recursive)
        {
            // Same search as GetElementByName, but on the internal Name property.
            // SetDefaultPrireNorName calls it with recursive set to false to check whether a
            // candidate name is taken.
            if (container is Collaboration)
            {
                Collaboration diagram = (Collaboration)container;
                foreach (Participant participant in diagram.Participants)
                {
                    // String.Compare treats two nulls as equal, so a null prireNorName matches a
                    // pool whose Name is null.
                    if (String.Compare(prireNorName, participant.Name) == 0)
                    {
                        return participant;
                    }

                    foreach (LaneSet laneSet in participant.Process.LaneSets)
                    {
                        foreach (Lane lane in laneSet.Lanes)
                        {
                            if (String.Compare(lane.Name, prireNorName) == 0)
                            {
                                return lane;
                            }
                        }
                    }

                    foreach (Milestone milestone in participant.Milestones)
                    {
                        if (String.Compare(milestone.Name, prireNorName) == 0)
                        {
                            return milestone;
                        }
                    }

                    GraphicalElementBase element = GetElementByPrireNorName(participant.Process.GraphicalElements, prireNorName, recursive);
                    if (element != null)
                    {
                        return element;
                    }
                }
            }
            else if (container is SubProcess)
            {
                SubProcess subProcess = (SubProcess)container;
                return GetElementByPrireNorName(subProcess.GraphicalElements, prireNorName, recursive);
            }
            else if (container is Participant)
            {
                Participant participant = (Participant)container;

                foreach (LaneSet laneSet in participant.Process.LaneSets)
                {
                    foreach (Lane lane in laneSet.Lanes)
                    {
                        if (String.Compare(lane.Name, prireNorName) == 0)
                        {
                            return lane;
                        }
                    }
                }

                foreach (Milestone milestone in participant.Milestones)
                {
                    if (String.Compare(milestone.Name, prireNorName) == 0)
                    {
                        return milestone;
                    }
                }
                return GetElementByPrireNorName(participant.Process.GraphicalElements, prireNorName, recursive);
            }
            return null;
        }
        #endregion

        #region GetElementByPrireNorName(List<GraphicalElementBase> elements, string prireNorName, bool recursive)
        /// <summary>
        /// Gets the element by PrireNor name.
        /// </summary>
        /// <param name="elements">The elements.</param>
        /// <param name="prireNorName">The prirenor name.</param>
        /// <param name="recursive">if set to <c>true</c> [recursive].</param>
        /// <returns></returns>
        public static GraphicalElementBase GetElementByPrireNorName(List<GraphicalElementBase> elements, string prireNorName, bool recursive)
        {
            foreach (GraphicalElementBase element in elements)
            {
                // Returns the first element in list order whose Name matches.
                if (String.Compare(element.Name, prireNorName) == 0)
                {
                    return element;
                }
                else if (recursive && element is SubProcess)
                {
                    SubProcess subProcess = element as SubProcess;
                    // Recurses directly into the subprocess's element list rather than through the
                    // container overload.
                    GraphicalElementBase subProcessElement = GetElementByPrireNorName(subProcess.GraphicalElements, prireNorName, recursive);
                    if (subProcessElement != null)
                    {
                        return subProcessElement;
                    }
                }
            }
            return null;
        }
        #endregion

        #region GetPoolFromLocation(Collaboration diagram, PointF point)
        public static Participant GetPoolFromLocation(Collaboration diagram, PointF point)
        {
            // Convenience overload taking a PointF.
            return GetPoolFromLocation(diagram, point.X, point.Y);
        }

        /// <summary>
        /// Returns the non-main pool whose rectangle contains (x, y), or the main pool when none
        /// does, or null when the diagram has neither.
        /// </summary>
        public static Participant GetPoolFromLocation(Collaboration diagram, float x, float y)
        {
            Participant mainParticipant = null;
            Participant selectedPool = null;
            foreach (Participant participant in diagram.Participants)
            {
                if (participant.IsMainParticipant)
                {
                    mainParticipant = participant;
                    // The main pool is never tested by position; it serves only as the fallback.
                    continue;
                }

                // There is no break, so when pools overlap, the last matching pool in diagram
                // order wins.
                if (IsPointInContainer(participant, x, y))
                {
                    selectedPool = participant;
                }
            }

            if (selectedPool == null)
            {
                selectedPool = mainParticipant;
            }

            return selectedPool;
        }
        #endregion

        #region UpdateIsForCompensationProperty(Activity activity, SubProcess subProcess)
        public static void UpdateIsForCompensationProperty(Activity activity, Collaboration diagram)
        {
            // Diagram-level entry: it gathers the activity's association connectors from the whole
            // diagram with GetElementConnectors and recomputes IsForCompensation from them.
            UpdateIsForCompensationProperty(activity, BPMN20ModelUtil.GetElementConnectors(diagram, activity, true, false, ConnectingObjectType.Association));
        }

        public static void UpdateIsForCompensationProperty(Activity activity, SubProcess subProcess)
        {
            // The same for an activity inside a subprocess, with associations gathered from that
            // subprocess.
            UpdateIsForCompensationProperty(activity, BPMN20ModelUtil.GetElementConnectors(subProcess, activity, true, false, true, ConnectingObjectType.Association));
        }

        private static void UpdateIsForCompensationProperty(Activity activity, List<IConnectingObject> inAssociations)
        {
            // IsForCompensation becomes true as soon as one association's source is a boundary
            // event with a Compensate definition, and false otherwise. The flag is always
            // overwritten, so an empty list clears it.
            bool isForCompensation = false;
            BoundaryEvent boundaryEvent;
            foreach (IConnectingObject inAssoctiation in inAssociations)
            {
                boundaryEvent = inAssoctiation.Source as BoundaryEvent;
                if (boundaryEvent != null)
                {
                    if (boundaryEvent.EventDefinitions.EventDefinitionType == EventDefinitionType.Compensate)
                    {
                        isForCompensation = true;
                        break;
                    }
                }
            }
            activity.IsForCompensation = isForCompensation;
        }
        #endregion

        #region AreSegmentsIntersected(float s1Start, float s1End, float s2Start, float s2End)
        /// <summary>
        /// Verify if there are intersection between
        /// the dos segments
        /// </summary>
        /// <param name="s1Start"></param>
        /// <param name="s1End"></param>
        /// <param name="s2Start"></param>
        /// <param name="s2End"></param>
        /// <returns></returns>
        private static bool AreSegmentsIntersected(float s1Start, float s1End, float s2Start, float s2End)
        {
            //Verificamos si los segmentos son validos, en caso contario retornamos false
            if (s1Start > s1End || s2Start > s2End)
            {
                // A reversed segment, such as [10, 5], never intersects.
                return false;
            }

            //Verificamos si existe una interseccion
            if (s1Start < s2Start && s1End > s2Start)
            {
                // The four tests check whether segment 2 starts inside segment 1, ends inside it,
                // or whether segment 1 starts or ends inside segment 2, all with strict
                // comparisons. Example: [300, MaxValue] and [100, 500] meet through the third
                // test, 100 < 300 < 500, while [10, 20] and [0, 10] only touch and give false.
                return true;
            }
            if (s1Start < s2End && s1End > s2End)
            {
                return true;
            }
            if (s2Start < s1Start && s2End > s1Start)
            {
                return true;
            }
            if (s2Start < s1End && s2End > s1End)
            {
                return true;
            }
            // A zero-length segment [p, p], as used for connector points, intersects only if p
            // lies strictly inside the other segment.
            return false;
        }
        #endregion

        #region CopyAttachmentValueFiles (ExtendedAttribute<ElementType> attribute, ExtendedAttributeValue newAttrValue, Guid newElementId, string diagramAttachmentsPath)

        /// <summary>
        /// Method to copy the files of a copy of diagram
        /// </summary>
        /// <param name="extendedAttribute">Extended attribute asociated to a file</param>
        /// <param name="newValue">New file to copy</param>
        /// <param name="newElementId">New element id</param>
        /// <param name="newDiagramAttachmentsPath">Path of attachments into a copy of diagram</param>
        private static void CopyAttachmentValueFiles(ExtendedAttribute<ElementType> extendedAttribute, ExtendedAttributeValue newValue, Guid newElementId, string newDiagramAttachmentsPath)
        {
            // Only File and LongText attributes whose value is an AttachmentAttributeValue carry a
            // file; all other values pass through unchanged.
            if (extendedAttribute.AttributeType == ExtendedAttributeType.File || extendedAttribute.AttributeType == ExtendedAttributeType.LongText)
            {
                //Obtenemos la ruta donde copiar el archivo
                AttachmentAttributeValue value = newValue as AttachmentAttributeValue;
                if (value != null)
                {
                    // The target is the new element's Id subfolder under the attachments path,
                    // named by the value's DisplayName, so each element's files sit in their own
                    // folder.
                    string newFileSubFolder = System.IO.Path.Combine(newDiagramAttachmentsPath, newElementId.ToString());
                    string newFilePath = System.IO.Path.Combine(newFileSubFolder, value.DisplayName);

                    //Verificamos si el archivo existe fsicamente
                    if (System.IO.File.Exists(value.Content))
                    {
                        //Creamos el folder en caso de no existir de antemano
                        if (!System.IO.Directory.Exists(newFileSubFolder))
                        {
                            // The folder is created only when a file is actually copied.
                            System.IO.Directory.CreateDirectory(newFileSubFolder);
                        }

                        //Copiamos el archivo
                        System.IO.File.Copy(value.Content, newFilePath, true);
                        // Content is repointed to the copied file; Copy overwrites any existing
                        // file with the same name.
                        value.Content = newFilePath;
                    }
                    else
                    {
                        // When the source file is missing, the copied value is blanked rather than
                        // left pointing at the original diagram's path.
                        value.Content = string.Empty;
                        value.DisplayName = string.Empty;
                    }
                }
            }
        }
        #endregion CopyAttachmentValueFiles (ExtendedAttribute<ElementType> attribute, ExtendedAttributeValue newAttrValue, Guid newElementId, string diagramAttachmentsPath)


        #region CopyElements(DiagramModel model, Collaboration originalDiagram, Collaboration newDiagram, List<GraphicalElementBase> sourceElements, ElementCollection<FlowElement> targetFlowElements, ElementCollection<Artifact> targetArtifacts, ElementCollection<Artifact> targetGroups, Dictionary<Guid, Guid> mappingGuids)
        /// <summary>
        /// Copy the elements of a diagram in other
        /// </summary>
        /// <param name="model">Model where to clone the elements</param>
        /// <param name="originalDiagram">Clone model to retrive its informaton</param>
        /// <param name="newDiagram">New diagram where to clone the elements to</param>
        /// <param name="sourceElements">Elements of the new diagram to clone</param>
        /// <param name="targetFlowElements">New diagram flow elements</param>
        /// <param name="targetArtifacts">New diagram artifacts</param>
        /// <param name="targetGroups">New diagram group elements</param>
        /// <param name="mappingGuids">Guids with the must clone from original to new diagram</param>
        private static void CopyElements(DiagramModel model, Collaboration originalDiagram, Collaboration newDiagram, List<GraphicalElementBase> sourceElements, ElementCollection<FlowElement> targetFlowElements, ElementCollection<Artifact> targetArtifacts, ElementCollection<Artifact> targetGroups, Dictionary<Guid, Guid> mappingGuids)
        {
            // Copies sourceElements into the target lists in two passes. First come shapes, each
            // cloned under a new Id and mapped, with recursion into expanded subprocesses. Then
            // come connectors, whose endpoints are resolved through mappingGuids to the new
            // shapes. The map is shared with the caller and grows with every copy.
            GraphicalElementBase clone;
            FlowElement flowElement;
            Artifact artifact;
            ImageArtifact image;
            String sourcePath, targetPath, srcFile, tgtFile;

            foreach (var element in sourceElements)
            {
                //Let's verify the element is not a MessageFlow or Association
                if (element is FlowElement || element is Artifact)
                {
                    // Connectors are left for the second pass so that the copies of their
                    // endpoints exist by then.
                    if (!(element is IConnectingObject))
                    {
                        clone = (GraphicalElementBase)((BaseElement)element).Clone();
                        clone.Id = Guid.NewGuid();
                        // Add throws if the Id is already mapped, so each source element can be
                        // copied only once per CreateDiagramCopy.
                        mappingGuids.Add(element.Id, clone.Id);

                        //Verify the type of element (FlowElement or Artifact)
                        flowElement = clone as FlowElement;
                        if (flowElement != null)
                        {
                            targetFlowElements.Add(flowElement);
                        }
                        else
                        {
                            artifact = clone as Artifact;
                            if (artifact != null)
                            {
                                //Verify if it is a group
                                if (artifact.ElementType == ElementType.Group)
                                {
                                    // At pool level, targetGroups is the new diagram's artifact
                                    // list; inside a subprocess it is that subprocess's own
                                    // artifacts.
                                    targetGroups.Add(artifact);
                                }
                                else
                                {
                                    targetArtifacts.Add(artifact);
                                }
                            }
                        }

                        // Image artifacts keep their picture as an Id-named png in a per-diagram
                        // folder. The file is copied under the clone's Id, or, if it is absent,
                        // written from the in-memory Picture; with neither, no image file is made.
                        if (element.ElementType == ElementType.ImageArtifact)
                        {
                            image = (ImageArtifact)element;

                            sourcePath = PersistenceUtil.GetFolderPath(model, originalDiagram.Id, ModelerSpecialFolder.ImageArtifactImages);
                            targetPath = PersistenceUtil.GetFolderPath(model, newDiagram.Id, ModelerSpecialFolder.ImageArtifactImages);

                            if (!System.IO.Directory.Exists(targetPath))
                            {
                                System.IO.Directory.CreateDirectory(targetPath);
                            }

                            srcFile = System.IO.Path.Combine(sourcePath, element.Id.ToString() + ".png");
                            tgtFile = System.IO.Path.Combine(targetPath, clone.Id.ToString() + ".png");

                            if (System.IO.File.Exists(srcFile))
                            {
                                System.IO.File.Copy(srcFile, tgtFile, true);
                            }
                            else
                            {
                                if (image.Picture != null)
                                {
                                    PersistenceUtil.PersistBitmap(image.Picture, tgtFile);
                                }
                            }
                        }


                        // Adds the clone to any already copied group whose area contains it;
                        // groups copied later in the loop are not checked against earlier elements
                        // here.
                        VerifyElementGroup(targetGroups, clone);

                        //If is a subprocess we create the related flow elements and artifacts
                        if (clone.ElementType == ElementType.ExpandedSubprocess)
                        {
                            SubProcess sourceSubProcess = (SubProcess)element;
                            SubProcess subProcess = (SubProcess)clone;
                            // A subprocess receives its children, groups included, in its own
                            // FlowElements and Artifacts. The shared map lets connectors resolve
                            // endpoints at any level.
                            CopyElements(model, originalDiagram, newDiagram, sourceSubProcess.GraphicalElements, subProcess.FlowElements, subProcess.Artifacts, subProcess.Artifacts, mappingGuids);
                        }
                    }
                }
            }

            //After of clone the elements we update the information related with the connectors asocieted to the subprocesses
            //Update boundary event connectors reference
            foreach (GraphicalElementBase baseElement in targetFlowElements)
            {
                // Boundary events are re-attached to the copy of their activity, found in the new
                // diagram by its mapped Id. An activity without a mapping leaves the reference
                // unchanged.
                BoundaryEvent boundaryEvent = baseElement as BoundaryEvent;
                if (boundaryEvent != null && boundaryEvent.AttachedToRefActivity != null)
                {
                    if (mappingGuids.ContainsKey(boundaryEvent.AttachedToRefActivity.Id))
                    {
                        boundaryEvent.AttachedToRefActivity = BPMN20ModelUtil.GetElementRecursive(newDiagram, mappingGuids[boundaryEvent.AttachedToRefActivity.Id]) as Activity;
                    }
                }
            }

            // Second pass over the source list: each connector is cloned under a new Id and filed
            // by kind. Associations go to the artifacts, message flows to the new diagram, and
            // sequence flows to the flow elements.
            foreach (GraphicalElementBase element in sourceElements)
            {
                IConnectingObject cn = element as IConnectingObject;
                if (cn != null)
                {
                    IConnectingObject connectorCopy = (IConnectingObject)cn.Clone();
                    connectorCopy.Id = Guid.NewGuid();
                    if (connectorCopy != null)
                    {
                        //Add the connector copy
                        switch (connectorCopy.ConnectingObjectType)
                        {
                            case ConnectingObjectType.Association:
                                targetArtifacts.Add(((Association)connectorCopy));
                                break;

                            case ConnectingObjectType.MessageFlow:
                                newDiagram.MessageFlows.Add(((MessageFlow)connectorCopy));
                                break;

                            case ConnectingObjectType.SequenceFlow:
                                targetFlowElements.Add(((SequenceFlow)connectorCopy));
                                break;
                        }

                        // The connector's own Id is mapped as well, so CreateDiagramCopy also
                        // carries over the attributes and actions attached to it.
                        mappingGuids.Add(cn.Id, connectorCopy.Id);

                        //Verify the source of the element
                        if (cn.Source != null && mappingGuids.ContainsKey(cn.Source.Id))
                        {
                            connectorCopy.Source = BPMN20ModelUtil.GetElementRecursive(newDiagram, mappingGuids[cn.Source.Id]);
                        }
                        else
                        {
                            connectorCopy.Source = null;
                        }

                        //Asign the target id in case of find in the collection
                        if (cn.Target != null && mappingGuids.ContainsKey(cn.Target.Id))
                        {
                            connectorCopy.Target = BPMN20ModelUtil.GetElementRecursive(newDiagram, mappingGuids[cn.Target.Id]);
                        }
                        else
                        {
                            connectorCopy.Target = null;
                        }
                    }
                }
            }
        }
        #endregion CopyElements(DiagramModel model, Collaboration originalDiagram, Collaboration newDiagram, List<GraphicalElementBase> sourceElements, ElementCollection<FlowElement> targetFlowElements, ElementCollection<Artifact> targetArtifacts, ElementCollection<Artifact> targetGroups, Dictionary<Guid, Guid> mappingGuids)

        #region SetDefaultPrireNorName(BaseElement container, GraphicalElementBase element)
        /// <summary>
        /// Sets the default prirenor name.
        /// </summary>
        /// <param name="container">The container.</param>
        /// <param name="element">The element.</param>
        public static void SetDefaultPrireNorName(BaseElement container, GraphicalElementBase element)
        {
            //Convertimos el texto a un nombre valido
            string conditionName = Vision.Util.CString.FormatName(element.DisplayName, 26);

            //Verificamos si el texto esta vacio
            if (!string.IsNullOrEmpty(conditionName))
            {
                //Si no existe otro elemento con ese nombre, lo asignamos
                if (GetElementByPrireNorName(container, conditionName, false) == null)
                {
                    // The name derived from DisplayName by CString.FormatName is used when it is
                    // non-empty and not taken by any pool, lane, milestone or top-level element of
                    // the container. The check is not recursive, so names inside subprocesses are
                    // not considered.
                    element.Name = conditionName;
                    return;
                }
            }

            //Establecemos un nuevo nombre verificando que no exista en el diagrama
            string prefix = GetElementTypePrireNorName(element);
            // GetElementTypePrireNorName never returns null, so this numbered fallback always runs
            // when the derived name is not used.
            if (prefix != null)
            {
                string elementName = string.Empty;
                // Tries prefix1, prefix2 and so on, keeping the first unused name; with Task1 and
                // Task2 taken, the element becomes Task3.
                for (int i = 1; i < 2000; i++)
                {
                    elementName = string.Format("{0}{1}", prefix, i);
                    GraphicalElementBase existingElement = GetElementByPrireNorName(container, elementName, false);
                    if (existingElement == null)
                    {
                        break;
                    }
                }
                element.Name = elementName;
            }
        }
        #endregion

        #region SetDefaultText(BaseElement container, GraphicalElementBase element)
        /// <summary>
        /// Sets the default text.
        /// </summary>
        /// <param name="container">The container.</param>
        /// <param name="element">The element.</param>
        public static void SetDefaultText(BaseElement container, GraphicalElementBase element)
        {
            //Establecemos un nuevo nombre verificando que no exista en el diagrama
            string prefix = GetElementTypeName(element);
            // Display text is numbered with a space, as in Task 1 or Task 2. Types without a
            // localized base name keep their current text.
            if (prefix != null)
            {
                string elementName = string.Empty;
                for (int i = 1; i < 2000; i++)
                {
                    elementName = string.Format("{0} {1}", prefix, i);
                    // Uniqueness is checked by DisplayName against the container without
                    // descending into subprocesses.
                    GraphicalElementBase existingElement = GetElementByName(container, elementName, false);
                    if (existingElement == null)
                    {
                        break;
                    }
                }
                element.DisplayName = elementName;
            }
        }
        #endregion

        #region GetNewDiagramName(DiagramModel diagramModel, bool isProcess)
        public static string GetNewDiagramName(DiagramModel diagramModel, bool isProcess)
        {
            string newName;
            // Counts up from 1 until the localized Process or Diagram label plus the number is not
            // found by FindByName; with Process 1 and Process 2 present, the result is Process 3.
            // The loop has no upper bound.
            int index = 0;
            do
            {
                index++;
                newName = string.Format("{0} {1}", isProcess ? Resources.BusinessLogic.Messages.Process : Resources.BusinessLogic.Messages.Diagram, index.ToString());
            } while (diagramModel.Diagrams.FindByName(newName) != null);

            return newName;
        }
        #endregion

        #region SetEventDefinitionType(SubProcess subProcess, ElementManager elementManager)
        /// <summary>
        /// Sets the type of the event definition.
        /// </summary>
        public static void SetEventDefinitionType(SubProcess subProcess, ElementManager elementManager, Collaboration diagram)
        {
            // Only event subprocesses (TriggeredByEvent) are updated; others return without
            // reporting anything.
            if (!subProcess.TriggeredByEvent)
            {
                return;
            }

            BPMN20ModelUtil.SetEventDefinitionType(subProcess);

            // If the subprocess is nested, SubProcessId is set to its parent so that the reported
            // change names the container holding it; at top level it stays unset.
            SubProcess parentSubProcess = BPMN20ModelUtil.GetParentSubProcess(diagram, subProcess);
            GraphicalElementEventArgs args = new GraphicalElementEventArgs(CommandType.ChangeElementProperties.ToString());
            args.DiagramId = diagram.Id;
            if (parentSubProcess != null)
            {
                args.SubProcessId = parentSubProcess.Id;
            }
            args.GraphicalElement = subProcess;
            // The change is reported as ChangeElementProperties with the subprocess as the
            // element.
            elementManager.OnCommandExecuted(args);
        }
        #endregion

        #region RemoveElementFromGroups(ElementCollection<Artifact> artifacts, GraphicalElementBase element)
        /// <summary>
        /// Removes the element from groups.
        /// </summary>
        /// <param name="artifacts">The artifacts.</param>
        /// <param name="element">The element.</param>
        public static void RemoveElementFromGroups(ElementCollection<Artifact> artifacts, GraphicalElementBase element)
        {
            // Removes the element, matched by Id, from every group in the collection; artifacts
            // that are not groups are ignored.
            foreach (Artifact artifact in artifacts)
            {
                if (artifact.ArtifactType == ArtifactType.Group)
                {
                    Group group = (Group)artifact;
                    foreach (GraphicalElementBase e in group.GraphicalElements)
                    {
                        if (e.Id.CompareTo(element.Id) == 0)
                        {
                            group.GraphicalElements.Remove(e);
                            // Breaking right after Remove ends the enumeration of the list that
                            // was just changed, so at most one entry is removed per group.
                            break;
                        }
                    }
                }
            }
        }
        #endregion

        #region GetRectangleF(List<GraphicalElementBase> elements)
        public static RectangleF GetRectangleF(List<GraphicalElementBase> elements)
        {
            // Computes the bounding box of shapes, using location plus size, and of connectors,
            // using all their points. Minimums start at float.MaxValue and maximums at 0, so the
            // box's right and bottom edges never fall below 0. Example: a shape at (10, 20) sized
            // 30 by 40 and a connector through (5, 70) give (5, 20, 35, 50).
            float minX = float.MaxValue;
            float minY = float.MaxValue;
            float maxX = 0;
            float maxY = 0;
            IConnectingObject connector;
            PointF point;
            SizeF size;
            foreach (GraphicalElementBase element in elements)
            {
                if (element is IConnectingObject)
                {
                    connector = (IConnectingObject)element;
                    foreach (PointF p in connector.Points)
                    {
                        if (p.X < minX)
                        {
                            minX = p.X;
                        }

                        if (p.Y < minY)
                        {
                            minY = p.Y;
                        }

                        if (p.X > maxX)
                        {
                            maxX = p.X;
                        }

                        if (p.Y > maxY)
                        {
                            maxY = p.Y;
                        }
                    }
                }
                else
                {
                    point = element.GraphicalProperties.Location;
                    size = element.GraphicalProperties.Size;

                    if (point.X < minX)
                    {
                        minX = point.X;
                    }
                    if (point.Y < minY)
                    {
                        minY = point.Y;
                    }
                    if (point.X + size.Width > maxX)
                    {
                        maxX = point.X + size.Width;
                    }
                    if (point.Y + size.Height > maxY)
                    {
                        maxY = point.Y + size.Height;
                    }
                }
            }

            // An unchanged minX means no shape or connector point was seen, as with an empty list,
            // and an empty rectangle is returned.
            if (minX == float.MaxValue)
            {
                return new RectangleF();
            }

            return new RectangleF(minX, minY, maxX - minX, maxY - minY);
        }
        #endregion GetRectangleF(List<GraphicalElementBase> elements)

        #region IsPointInContainer(GraphicalElementBase container, float x, float y)
        /// <summary>
        /// Determines whether [is point in container] [the specified container].
        /// </summary>
        /// <param name="container">The container.</param>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <returns></returns>
        public static bool IsPointInContainer(GraphicalElementBase container, float x, float y)
        {
            // Containment is decided entirely by GraphicalProperties.IsPointInRectangle, in the
            // coordinates the caller passes.
            if (container.GraphicalProperties.IsPointInRectangle(x, y))
            {
                return true;
            }
            return false;
        }
        #endregion
    }
}
