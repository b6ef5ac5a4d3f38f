/*
 * Exports BPMN content to a Visio page. Content is either a whole collaboration or a flat list of
 * graphical elements. Subclasses supply the master collections through GetVisioMasters. Each
 * export turns the content into shape and connector value objects through a mapper and drops a
 * Visio shape for each one. The dropped shapes and connectors go into one dictionary keyed by
 * element id. Gluing reads that dictionary, so every shape and connector must be dropped before
 * the connect step glues each connector's ends to its source and target shapes.
 */
using System.Xml.Serialization;

using Microsoft.Office.Interop.Visio;

using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Visio;
using PrireNor.PM.BusinessEntities.Visio.ValueObjects;

using PrireNor.PM.BusinessLogic.Visio.Mappers;
using System.Collections.Generic;
using System.Collections;

namespace PrireNor.PM.BusinessLogic.Visio.Export
{
    /// <summary>
    /// Provides methods services to export BPMN Diagram to Visio
    /// </summary>
    public abstract class VisioExporter
    {
        #region Properties

        /// <summary>
        /// Gets or sets Visio Stencil Template
        /// </summary>
        /// <value>Visio Stencil Template.</value>
        public StencilTemplate Stencil { get; set; }

        /// <summary>
        /// Gets visio template path
        /// </summary>
        protected internal abstract string GetVisioTemplatePath(Microsoft.Office.Interop.Visio.Application application);

        /// <summary>
        /// Gets visio masters
        /// </summary>
        protected internal abstract System.Collections.ArrayList GetVisioMasters(Microsoft.Office.Interop.Visio.Application application);

        #endregion

        #region Protected methods

        /// <summary>
        /// Drop a shape from stencil into page in a specific location.
        /// </summary>
        /// <param name="shape">BPMN element to drop</param>
        /// <param name="page">Visio diagram page</param>
        /// <returns>A Visio Shape</returns>
        protected internal virtual Shape DropVisioShape(ShapeVO shape, Page page, System.Collections.ArrayList arrayMappers)
        {
            //First Drop the Shape
            Master visioMaster = GetSpecificMaster(shape.Master, arrayMappers);

            // No collection holds the requested master, so nothing is dropped; callers still store
            // this null under the element's id.
            if (visioMaster == null)
            {
                return null;
            }

            // Set shape position
            Shape visioShape = page.Drop(visioMaster, 1, 1);

            // Set text
            if (visioShape == null)
            {
                return null;
            }

            // Text is set while the shape still sits at its drop point; size and position are
            // applied afterwards through ShapeSheet cells.
            visioShape.Text = shape.Text;

            //Get Width and HIeght cells
            Cell visioWidth = visioShape.get_Cells("Width");
            Cell visioHeight = visioShape.get_Cells("Height");

            //Get the cell with the information of PinsX and PinsY (the location in the corners)
            Cell visioPinX = visioShape.get_Cells("PinX");
            Cell visioPinY = visioShape.get_Cells("PinY");

            //Get information of the page destination
            Cell visioPageHeight = page.PageSheet.get_Cells("PageHeight");
            // Page height is read in points so it can be combined with the element's coordinates,
            // which are treated here as points with Y growing downward.
            int dPageHeight = visioPageHeight.get_ResultInt(VisUnitCodes.visPoints, 2); //Obtains the dimention of the page destination

            // X is shifted by half the width, like Y, because PinX is the shape's centre.
            double shapeX       = shape.X + (shape.Width / 2);
            // Visio measures Y upward from the page bottom, so Y is flipped against page height
            // and moved to the centre. With page height 800, Y 100 and Height 60, PinY becomes 800
            // - 100 - 30 = 670.
            double visioShapeY  = dPageHeight - shape.Y - (shape.Height / 2);
            double vistioShapeX = shapeX;

            // Modify the size of the shape
            visioWidth.set_ResultFromInt(VisUnitCodes.visPoints, shape.Width);
            // Width and Height are written in points, so the same unit is used as for the pin
            // position.
            visioHeight.set_ResultFromInt(VisUnitCodes.visPoints, shape.Height);

            //Modify the position of the shape in the page destination
            visioPinX.set_ResultFromInt(VisUnitCodes.visPoints, (int)vistioShapeX);
            // The int casts drop any fractional part of the computed centre before it is written.
            visioPinY.set_ResultFromInt(VisUnitCodes.visPoints, (int)visioShapeY);

            return visioShape;
        }

        /// <summary>
        /// Exports Bpmn diagram to visio diagram page
        /// </summary>
        /// <param name="page">Visio diagram page</param>
        /// <param name="diagram">Bpmn diagram</param>
        protected internal virtual void ExportDiagram(Microsoft.Office.Interop.Visio.Application visioApplication, Page page, Collaboration diagram)
        {
            Dictionary<string, Shape> allShapes = new Dictionary<string, Shape>();

            // Master collections are fetched once per export and reused for every drop.
            System.Collections.ArrayList arrayMappers = GetVisioMasters(visioApplication);

            List<ShapeVO> elementsShapes = DiagramMapper.CreateShapesVOs(this.Stencil, diagram);
            List<ConnectorVO> elementsConnectors = DiagramMapper.CreateConnectorsVOs(this.Stencil, diagram);

            elementsShapes.ForEach(elementShape =>
            {
                // Dictionary.Add throws if two shape value objects share an id. This overload has
                // no ContainsKey check, unlike the list-based overload.
                allShapes.Add(elementShape.Id, this.DropVisioShape(elementShape, page, arrayMappers));
            });

            elementsConnectors.ForEach(connectorVO =>
            {
                // Connectors share the dictionary with shapes, so connector ids and shape ids live
                // in one key space.
                allShapes.Add(connectorVO.Id, this.DropConnectorShape(connectorVO, page, arrayMappers));
            });

            // Gluing runs only after every shape and connector is in the dictionary, because it
            // looks up each connector and both of its ends by id.
            this.ConnectShapes(diagram, allShapes);
        }

        /// <summary>
        /// Searches the collections in list order and returns the first master whose universal name
        /// matches. Entries that are not Masters are ignored. If no collection matches, it returns
        /// null.
        /// </summary>
        protected Master GetSpecificMaster(string masterName, System.Collections.ArrayList arrayMappers)
        {
            foreach (object document in arrayMappers)
            {
                Masters mastercontainer = document as Masters;
                if (mastercontainer != null)
                {
                    Master visioMaster = null;
                    try
                    {
                        // get_ItemU throws when the name is absent, so the exception is swallowed
                        // and the search moves on to the next collection.
                        visioMaster = mastercontainer.get_ItemU(masterName);
                    }
                    catch { }

                    if (visioMaster != null)
                    {
                        return visioMaster;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Connects the Shapes
        /// </summary>
        /// <param name="diagram">Bpmn diagram</param>
        /// <param name="allShapes">All shapes of the diagram</param>
        protected void ConnectShapes(Collaboration diagram, Dictionary<string, Shape> allShapes)
        {
            List<IConnectingObject> connectingObjects = new List<IConnectingObject>();

            // Message flows live on the collaboration, not inside any process, so they are
            // gathered separately from the per-participant connecting elements.
            diagram.MessageFlows.ForEach(messageFlow => { connectingObjects.Add(messageFlow); });

            List<GraphicalElementBase> otherConnectors = new List<GraphicalElementBase>();
            diagram.Participants.ForEach(participant =>
            {
                // Only elements implementing IConnectingObject are taken from each participant's
                // process; other elements are already in the dictionary as shapes.
                otherConnectors.AddRange(participant.Process.GraphicalElements.FindAll(graphicalElement => graphicalElement is IConnectingObject));
            });
            otherConnectors.ForEach(otherConnector =>
            {
                connectingObjects.Add(otherConnector as IConnectingObject);
            });

            foreach (IConnectingObject connectingObject in connectingObjects)
            {
                Shape sourceShape = null;
                Shape targetShape = null;
                // This lookup sits outside the try block, so a connector whose id is not in the
                // dictionary raises KeyNotFoundException.
                Shape shapeToConnect = allShapes[connectingObject.Id.ToString()];

                // A missing source, or a source whose id has no dropped shape, leaves the begin
                // point unglued while the end may still be glued.
                if (connectingObject.Source != null)
                {
                    if (allShapes.ContainsKey(connectingObject.Source.Id.ToString()))
                    {
                        sourceShape = allShapes[connectingObject.Source.Id.ToString()];
                    }
                }
                if (connectingObject.Target != null)
                {
                    if (allShapes.ContainsKey(connectingObject.Target.Id.ToString()))
                    {
                        targetShape = allShapes[connectingObject.Target.Id.ToString()];
                    }
                }

                // One try covers both glue calls, so if gluing the begin point throws, the end
                // point of that connector is not attempted.
                try
                {
                    if (sourceShape != null)
                    {
                        Cell shapeToConnectBeginX = shapeToConnect.get_CellsSRC(
                                                (short)VisSectionIndices.visSectionObject,
                                                (short)VisRowIndices.visRowXForm1D,
                                                (short)VisCellIndices.vis1DBeginX);

                        // Gluing BeginX to the source's PinX cell attaches the connector to the
                        // shape as a whole rather than to a fixed connection point.
                        shapeToConnectBeginX.GlueTo(sourceShape.get_CellsSRC((short)VisSectionIndices.visSectionObject, (short)VisRowIndices.visRowXFormOut, (short)VisCellIndices.visXFormPinX));
                    }

                    if (targetShape != null)
                    {
                        Cell shapeToConnectEndX = shapeToConnect.get_CellsSRC(
                                                (short)VisSectionIndices.visSectionObject,
                                                (short)VisRowIndices.visRowXForm1D,
                                                (short)VisCellIndices.vis1DEndX);

                        // The end point is glued to the target's PinX in the same way, so Visio
                        // routes the connector between the two shapes.
                        shapeToConnectEndX.GlueTo(targetShape.get_CellsSRC((short)VisSectionIndices.visSectionObject, (short)VisRowIndices.visRowXFormOut, (short)VisCellIndices.visXFormPinX));
                    }
                }
                catch
                {
                    // The connector couldn't be glued to shape
                }
            }
        }

        /// <summary>
        /// Drop a shape from stencil into page in a specific location.
        /// </summary>
        /// <param name="shape">BPMN element to drop</param>
        /// <param name="page">Visio diagram page</param>
        /// <returns>A Visio Shape</returns>
        protected Shape DropConnectorShape(ConnectorVO shape, Page page, System.Collections.ArrayList arrayMappers)
        {
            //First Drop the Shape
            Master visioMaster = GetSpecificMaster(shape.Master, arrayMappers);

            // As with ordinary shapes, a missing master yields null, and the caller stores that
            // null under the connector's id.
            if (visioMaster == null)
            {
                return null;
            }

            // Connectors are neither sized nor positioned here; their endpoints are placed later
            // when ConnectShapes glues them.
            Shape visioShape = page.Drop(visioMaster, 1, 1);

            if (visioShape == null)
            {
                return null;
            }

            visioShape.Text = shape.Text;

            return visioShape;
        }

        /// <summary>
        /// Exports diagram shapes
        /// </summary>
        /// <param name="page">Visio Diagram Page</param>
        /// <param name="graphicalElements">Diagram graphical elements</param>
        internal void ExportDiagram(Microsoft.Office.Interop.Visio.Application visioApplication, Page page, List<GraphicalElementBase> graphicalElements)
        {
            Dictionary<string, Shape> allShapes = new Dictionary<string, Shape>();

            System.Collections.ArrayList arrayMappers = GetVisioMasters(visioApplication);

            // SubprocessMapper builds value objects from a plain element list instead of a
            // collaboration, so there are no participants or message flows.
            List<ShapeVO> elementsShapes = SubprocessMapper.CreateShapesVOs(this.Stencil, graphicalElements);
            List<ConnectorVO> elementsConnectors =
                SubprocessMapper.CreateConnectorsVOs(this.Stencil, graphicalElements);

            elementsShapes.ForEach(elementShape =>
            {
                // When ids repeat, only the first shape value object is dropped and later ones are
                // skipped.
                if (!allShapes.ContainsKey(elementShape.Id))
                {
                    allShapes.Add(elementShape.Id, this.DropVisioShape(elementShape, page, arrayMappers));
                }
            });

            elementsConnectors.ForEach(connectorVO =>
            {
                // Connectors get no duplicate check here, so a connector id repeating an existing
                // key makes Add throw.
                allShapes.Add(connectorVO.Id, this.DropConnectorShape(connectorVO, page, arrayMappers));
            });

            // Resolves to the static list-based overload, which searches only the given elements
            // for connecting objects.
            ConnectShapes(graphicalElements, allShapes);

        }

        /// <summary>
        /// Connects the Shapes
        /// </summary>
        /// <param name="allElements">All graphical elements of the diagram</param>
        /// <param name="allShapes">All shapes of the diagram</param>
        private static void ConnectShapes(List<GraphicalElementBase> allElements, Dictionary<string, Shape> allShapes)
        {
            List<GraphicalElementBase> connectingObjectsList = new List<GraphicalElementBase>();

            // Only connecting objects need gluing; plain shapes are reached through these objects'
            // Source and Target.
            connectingObjectsList.AddRange(allElements.FindAll(
                        graphicalElement => graphicalElement is IConnectingObject));

            foreach (GraphicalElementBase graphicalElement in connectingObjectsList)
            {
                IConnectingObject connectingObject = graphicalElement as IConnectingObject;

                if (connectingObject != null)
                {
                    Shape sourceShape = null;
                    Shape targetShape = null;
                    // The connector's own shape is looked up by the element's id outside the try
                    // block, so a missing key throws.
                    Shape shapeToConnect = allShapes[graphicalElement.Id.ToString()];

                    if (connectingObject.Source != null)
                    {
                        if (allShapes.ContainsKey(connectingObject.Source.Id.ToString()))
                        {
                            sourceShape = allShapes[connectingObject.Source.Id.ToString()];
                        }
                    }
                    if (connectingObject.Target != null)
                    {
                        if (allShapes.ContainsKey(connectingObject.Target.Id.ToString()))
                        {
                            targetShape = allShapes[connectingObject.Target.Id.ToString()];
                        }
                    }

                    // Either glue call failing is swallowed, leaving that connector partly or
                    // wholly unglued while the loop continues with the next one.
                    try
                    {
                        if (sourceShape != null)
                        {
                            Cell shapeToConnectBeginX = shapeToConnect.get_CellsSRC(
                                                    (short)VisSectionIndices.visSectionObject,
                                                    (short)VisRowIndices.visRowXForm1D,
                                                    (short)VisCellIndices.vis1DBeginX);


                            // The begin point is glued to the source's PinX cell, giving the same
                            // whole-shape attachment as in the collaboration overload.
                            shapeToConnectBeginX.GlueTo(sourceShape.get_CellsSRC((short)VisSectionIndices.visSectionObject, (short)VisRowIndices.visRowXFormOut, (short)VisCellIndices.visXFormPinX));
                        }

                        if (targetShape != null)
                        {
                            Cell shapeToConnectEndX = shapeToConnect.get_CellsSRC(
                                                    (short)VisSectionIndices.visSectionObject,
                                                    (short)VisRowIndices.visRowXForm1D,
                                                    (short)VisCellIndices.vis1DEndX);

                            shapeToConnectEndX.GlueTo(targetShape.get_CellsSRC((short)VisSectionIndices.visSectionObject, (short)VisRowIndices.visRowXFormOut, (short)VisCellIndices.visXFormPinX));
                        }
                    }
                    catch
                    {
                        // The connector couldn't be glued to shape
                    }
                }
            }
        }

        #endregion
    }
}
