/*
 * Turns a BPMN model into a Visio drawing: the model is mapped to shape and connector value
 * objects, a master is dropped onto the page for each, and connector ends are then glued to the
 * shapes they join. Subclasses supply the template path and the list of master collections, and
 * GetSpecificMaster searches that list by name. Both ExportDiagram overloads follow one order:
 * fetch the masters, drop every shape, then every connector, and only then let ConnectShapes find
 * both ends by element Id in a dictionary filled during the drops.
 */
using System.Collections;
using System.Collections.Generic;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Visio;
using Microsoft.Office.Interop.Visio;
using Shape = Microsoft.Office.Interop.Visio.Shape;
using ShapeVo = PrireNor.PM.BusinessEntities.Visio.ValueObjects.ShapeVO;
using ConnectorVo = PrireNor.PM.BusinessEntities.Visio.ValueObjects.ConnectorVO;
using PrireNor.PM.BusinessLogic.Visio.Mappers;

namespace PrireNor.PM.BusinessLogic.Visio.Export
{
	public abstract class Exporter
	{
		#region Properties

		/// <summary>
		/// Passed to the mappers, which use it when building the shape and connector value objects.
		/// </summary>
		public StencilTemplate Stencil { get; set; }

		#endregion

		#region Methods

		protected internal abstract string GetVisioTemplatePath(Application application);

		/// <summary>
		/// Returns the list that GetSpecificMaster searches; only entries that are Visio Masters
		/// collections are looked at, in list order.
		/// </summary>
		protected internal abstract ArrayList GetVisioMasters(Application application);

		protected internal virtual Shape DropVisioShape(ShapeVo shape, Page page, ArrayList arrayMappers)
		{
			// A shape whose master name is found in no collection is not drawn; null is returned,
			// and the callers store that null under the shape's Id.
			Master masterShape = GetSpecificMaster(shape.Master, arrayMappers);
			if (masterShape == null)
			{
				return null;
			}

			// Dropped at (1,1) only to create it; the size and pin set below replace that
			// position.
			Shape visioShape = page.Drop(masterShape, 1, 1);

			if (visioShape != null)
			{
				visioShape.Text = shape.Text;

				Cell visioShapeWidth = visioShape.Cells["Width"];
				Cell visioShapeHeight = visioShape.Cells["Height"];
				Cell visioShapePinX = visioShape.Cells["PinX"];
				Cell visioShapePinY = visioShape.Cells["PinY"];

                Cell visioShapePageHeight = page.PageSheet.Cells["PageHeight"];
				// Source coordinates grow downward from the top of the page, while Visio's PinY
				// grows upward from the bottom, so the page height in points is needed to flip Y.
				int visioPageHeight = visioShapePageHeight.get_ResultInt(VisUnitCodes.visPoints, 2);

				// Example: page height 792, Y 100 and Height 40 give 792 - 100 - 20 = 672, the
				// shape's centre measured from the bottom; likewise X 50 and Width 80 give PinX
				// 90. Integer division drops the half point when Height or Width is odd.
				int y = visioPageHeight - shape.Y - shape.Height / 2;

                visioShapeWidth.set_ResultFromInt(VisUnitCodes.visPoints, shape.Width);
				visioShapeHeight.set_ResultFromInt(VisUnitCodes.visPoints, shape.Height);
				// Source X names the shape's left edge, while PinX is the horizontal centre.
				visioShapePinX.set_ResultFromInt(VisUnitCodes.visPoints, shape.X + shape.Width / 2);
				visioShapePinY.set_ResultFromInt(VisUnitCodes.visPoints, y);
			}

			return visioShape;
		}

		/// <summary>
		/// Exports a whole collaboration. Shapes are dropped before connectors so that every
		/// endpoint a connector names already has an entry when ConnectShapes runs.
		/// </summary>
		protected internal virtual void ExportDiagram(Application visioApplication, Page page, Collaboration diagram)
		{
			// Keyed by value-object Id and holds null for any element whose master was not found.
			// Dictionary.Add throws on a repeated key, so shape and connector Ids must be distinct
			// across the diagram.
			var allShapes = new Dictionary<string, Shape>();
			ArrayList arrayMappers = GetVisioMasters(visioApplication);

			List<ShapeVo> shapesVo = DiagramMapper.CreateShapesVOs(Stencil, diagram);
			List<ConnectorVo> connectorsVo = DiagramMapper.CreateConnectorsVOs(Stencil, diagram);

            //Create Shapes in Visio
			shapesVo.ForEach(
			    elementShape =>
                        allShapes.Add(
                            elementShape.Id,
                            DropVisioShape(elementShape, page, arrayMappers)));

			//Create Connectors in Visio
			connectorsVo.ForEach(
			    connectorVO => 
                        allShapes.Add(
                            connectorVO.Id, 
                            DropConnectorShape(connectorVO, page, arrayMappers)));

			// Reads the BPMN objects, not the value objects, to learn which element each connector
			// runs from and to.
			ConnectShapes(diagram, allShapes);
		}

		/// <summary>
		/// Returns the first master with the given universal name, searching the collections in
		/// list order, or null when none of them has it.
		/// </summary>
		protected Master GetSpecificMaster(string masterName, ArrayList arrayMappers)
		{
			foreach (object mapper in arrayMappers)
			{
				var visioMasters = mapper as Masters;
				if (visioMasters != null)
				{
					Master foundMaster = null;
					try
					{
						// ItemU throws when the name is absent; the exception is swallowed so the
						// search goes on to the next collection.
						foundMaster = visioMasters.ItemU[masterName];
					}
					catch
					{
					}

					if (foundMaster != null)
					{
						return foundMaster;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Gathers every connecting object in the collaboration: the message flows between
		/// participants plus each participant's process elements that implement IConnectingObject.
		/// </summary>
		protected void ConnectShapes(Collaboration diagram, Dictionary<string, Shape> allShapes)
		{
			var connectingObjects = new List<IConnectingObject>();
			diagram.MessageFlows.ForEach(messageFlow => connectingObjects.Add(messageFlow));

			var otherConnectors = new List<GraphicalElementBase>();
			diagram.Participants.ForEach(
				participant =>
					otherConnectors.AddRange(participant.Process.GraphicalElements.FindAll(graphicalElement => graphicalElement is IConnectingObject)));
			otherConnectors.ForEach(otherConnector => connectingObjects.Add(otherConnector as IConnectingObject));

			foreach (IConnectingObject connectingObject in connectingObjects)
			{
				Shape source = null;
				Shape destination = null;
				// Each end is glued only if its element has an entry; a null or unknown end leaves
				// that end of the connector where it was dropped.
				Shape connectingObjectShape = allShapes[connectingObject.Id.ToString()];
				if (connectingObject.Source != null)
				{
					if (allShapes.ContainsKey(connectingObject.Source.Id.ToString()))
					{
						source = allShapes[connectingObject.Source.Id.ToString()];
					}
				}
				if (connectingObject.Target != null)
				{
					if (allShapes.ContainsKey(connectingObject.Target.Id.ToString()))
					{
						destination = allShapes[connectingObject.Target.Id.ToString()];
					}
				}
				// Any error while gluing, including one from a null connector shape, is swallowed,
				// so that connector stays partly or wholly unglued and the loop goes on.
				try
				{
					if (source != null)
					{
						// Gluing the 1-D begin point to the source shape's PinX cell attaches it
						// to the shape as a whole and lets Visio pick the connection point; the
						// end point below is glued the same way.
						Cell beginXCell = connectingObjectShape.CellsSRC[(short) VisSectionIndices.visSectionObject,
						                                                (short) VisRowIndices.visRowXForm1D, (short) VisCellIndices.vis1DBeginX];
						beginXCell.GlueTo(
							source.CellsSRC[(short) VisSectionIndices.visSectionObject, (short) VisRowIndices.visRowXFormOut, 
											(short) VisCellIndices.visXFormPinX]);
					}
					if (destination != null)
					{
						Cell endXCell = connectingObjectShape.CellsSRC[(short) VisSectionIndices.visSectionObject,
						                                              (short) VisRowIndices.visRowXForm1D, (short) VisCellIndices.vis1DEndX];
						endXCell.GlueTo(
							destination.CellsSRC[(short) VisSectionIndices.visSectionObject, (short) VisRowIndices.visRowXFormOut,
											   (short) VisCellIndices.visXFormPinX]);
					}
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// Unlike DropVisioShape, this sets no size or position: the connector stays at (1,1) until
		/// its ends are glued.
		/// </summary>
		protected Shape DropConnectorShape(ConnectorVo shape, Page page, ArrayList arrayMappers)
		{
			Master masterShape = GetSpecificMaster(shape.Master, arrayMappers);
			if (masterShape == null)
			{
				return null;
			}

			Shape visioShape = page.Drop(masterShape, 1, 1);

			if (visioShape != null)
			{
				visioShape.Text = shape.Text;
			}

			return visioShape;
		}

		/// <summary>
		/// Exports a flat list of elements and uses the subprocess mappers in place of the diagram
		/// mappers.
		/// </summary>
		internal void ExportDiagram(Application visioApplication, Page page, List<GraphicalElementBase> graphicalElements)
		{
			var allShapes = new Dictionary<string, Shape>();
			ArrayList arrayMappers = GetVisioMasters(visioApplication);

			List<ShapeVo> shapesVo = SubprocessMapper.CreateShapesVOs(Stencil, graphicalElements);
			List<ConnectorVo> connectorsVo = SubprocessMapper.CreateConnectorsVOs(Stencil, graphicalElements);

			//Create Shapes in Visio
			shapesVo.ForEach(elementShape =>
				{
					// A repeated shape Id is dropped only once, and the first drop keeps the
					// entry; connector Ids are added without this check.
					if (!allShapes.ContainsKey(elementShape.Id))
					{
						allShapes.Add(elementShape.Id, DropVisioShape(elementShape, page, arrayMappers));
					}
				});

			//Create Connectors in Visio
			connectorsVo.ForEach(connectorVO => allShapes.Add(connectorVO.Id, DropConnectorShape(connectorVO, page, arrayMappers)));

			ConnectShapes(graphicalElements, allShapes);
		}

		/// <summary>
		/// Connects the shapes.
		/// </summary>
		/// <param name="allElements">All elements.</param>
		/// <param name="allShapes">All shapes.</param>
		private static void ConnectShapes(List<GraphicalElementBase> allElements, Dictionary<string, Shape> allShapes)
		{
			// Connecting objects come only from the given list; no message flows are involved
			// here.
			var connectingObjects = new List<GraphicalElementBase>();
			connectingObjects.AddRange(allElements.FindAll(graphicalElement => (graphicalElement is IConnectingObject)));
			
			foreach (GraphicalElementBase graphicalElement in connectingObjects)
			{
				var connectingObject = graphicalElement as IConnectingObject;
				if (connectingObject != null)
				{
					Shape source = null;
					Shape destination = null;
					// Same lookup and gluing as the collaboration overload, with the same rule
					// that a null or unknown end stays unglued.
					Shape connectingObjectShape = allShapes[graphicalElement.Id.ToString()];
					if (connectingObject.Source != null)
					{
						if (allShapes.ContainsKey(connectingObject.Source.Id.ToString()))
						{
							source = allShapes[connectingObject.Source.Id.ToString()];
						}
					}
					if (connectingObject.Target != null)
					{
						if (allShapes.ContainsKey(connectingObject.Target.Id.ToString()))
						{
							destination = allShapes[connectingObject.Target.Id.ToString()];
						}
					}
					try
					{
						if (source != null)
						{
							Cell beginXCell = connectingObjectShape.CellsSRC[(short) VisSectionIndices.visSectionObject,
							                                                (short) VisRowIndices.visRowXForm1D,
							                                                (short) VisCellIndices.vis1DBeginX];
							beginXCell.GlueTo(
								source.CellsSRC[(short) VisSectionIndices.visSectionObject, (short) VisRowIndices.visRowXFormOut,
								                (short) VisCellIndices.visXFormPinX]);
						}
						if (destination != null)
						{
							Cell endXCell = connectingObjectShape.CellsSRC[(short) VisSectionIndices.visSectionObject,
							                                              (short) VisRowIndices.visRowXForm1D,
							                                              (short) VisCellIndices.vis1DEndX];
							endXCell.GlueTo(
								destination.CellsSRC[(short) VisSectionIndices.visSectionObject, (short) VisRowIndices.visRowXFormOut,
								                   (short) VisCellIndices.visXFormPinX]);
						}
					}
					catch
					{
					}
				}
			}
		}

		#endregion
	}
}
