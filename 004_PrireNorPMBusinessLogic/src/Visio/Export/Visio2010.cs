/*
 * Exports a BPMN 2.0 collaboration to a Visio page, working in Visio points. It does this by
 * overriding the exporter steps that find the template, open the stencils and drop shapes.
 * ExportDiagram drives the process. It loads the stencil masters once, maps the diagram to shape
 * and connector value objects, and drops every non-pool, non-lane element first. Next it builds
 * one pool per participant around those already-dropped shapes, then adds that participant's
 * lanes. Last it drops connectors. All Visio shapes are collected in a single dictionary keyed by
 * element id, which the final ConnectShapes call uses to join shapes by id.
 */
using System;
using System.IO;
using System.Drawing.Imaging;
using System.Collections;
using System.Collections.Generic;

//Visio
using Microsoft.Office.Interop.Visio;

//Persistence

//Bussiness Entities
using PrireNor.PM.BusinessEntities.Visio.ValueObjects;
using PrireNor.PM.BusinessLogic.Visio.Mappers;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.Resources;

namespace PrireNor.PM.BusinessLogic.Visio.Export
{
    /// <summary>
    /// This the exporter BPMN 2.0 class
    /// </summary>
    public class Visio2010 : Exporter
    {
        protected internal override string GetVisioTemplatePath(Microsoft.Office.Interop.Visio.Application application)
        {
            // Template and stencils are looked up under the "Visio Content" folder for the running
            // Visio's language, next to the Visio executable.
            string resourcesDir = System.IO.Path.Combine("Visio Content", application.Language.ToString());
            string visioPath = System.IO.Path.GetDirectoryName(Util.GetVisioPath());
            visioPath = System.IO.Path.Combine(visioPath, resourcesDir);

            // The _M template is tried before the _U one. When neither exists, callers get an
            // empty string rather than an exception.
            string templatePath = System.IO.Path.Combine(visioPath, "BPMN_M.VST");
            if (!File.Exists(templatePath))
            {
                templatePath = System.IO.Path.Combine(visioPath, "BPMN_U.VST");
                if (!File.Exists(templatePath))
                {
                    return string.Empty;
                }
            }
            return templatePath;
        }

        protected internal override ArrayList GetVisioMasters(Microsoft.Office.Interop.Visio.Application application)
        {
            //Met la table de stencils dans un tableau
            string resourcesDir = System.IO.Path.Combine("Visio Content", application.Language.ToString());
            string visioPathdir = System.IO.Path.GetDirectoryName(Util.GetVisioPath());
            visioPathdir = System.IO.Path.Combine(visioPathdir, resourcesDir);
            // Exactly five BPMN stencils must match one suffix family. If the _M set has any other
            // count, the whole _U set is tried instead, and null is returned if that also misses.
            // The two families are never mixed.
            string[] stencilsFile = Directory.GetFiles(visioPathdir, "BPMN*_M.VSS");
            if (stencilsFile.Length != 5)
            {
                stencilsFile = Directory.GetFiles(visioPathdir, "BPMN*_U.VSS");
                if (stencilsFile.Length != 5)
                {
                    return null;
                }
            }
            ArrayList arrayMappers = new ArrayList();
            foreach (string stencilFile in stencilsFile)
            {
                Document tmpDocument = null;
                try
                {
                    // Stencils are opened hidden so they load their masters without showing a
                    // window. Any failure here is reported as VisioStencilFileNotLoaded.
                    tmpDocument = application.Documents.OpenEx(stencilFile,
                                                (short)VisOpenSaveArgs.visOpenHidden);
                }
                catch (Exception)
                {
                    throw new VisioException(VisioExceptionType.VisioStencilFileNotLoaded);
                }
                if (tmpDocument != null)
                {
                    // Only the Masters collection is kept. The list order is the BPMN stencils in
                    // directory order, followed by the functional stencil, which is the order
                    // GetSpecificMaster receives.
                    arrayMappers.Add(tmpDocument.Masters);
                }
            }

            // Opens the functional stencil
            string funcStencilPath = System.IO.Path.Combine(visioPathdir, "XFUNC_M.VSS");
            // Unlike the BPMN stencils, the _U fallback here is opened without checking that the
            // file exists.
            if (!File.Exists(funcStencilPath))
            {
                funcStencilPath = System.IO.Path.Combine(visioPathdir, "XFUNC_U.VSS");
            }
            Microsoft.Office.Interop.Visio.Document doc_FUNC = application.Documents.OpenEx(funcStencilPath,
                                       (short)VisOpenSaveArgs.visOpenHidden);
            if (doc_FUNC != null)
            {
                arrayMappers.Add(doc_FUNC.Masters);
            }

            return arrayMappers;
        }

        protected internal override Shape DropVisioShape(ShapeVO shape, Page page, ArrayList arrayMappers)
        {
            string masterShape = shape.Master;
            // Returns null when no loaded stencil has the master named by the value object, so
            // callers must accept a null shape.
            Microsoft.Office.Interop.Visio.Master visioMaster = GetSpecificMaster(masterShape, arrayMappers);
            if (visioMaster == null)
                return null;
            // Drop the shape
            Microsoft.Office.Interop.Visio.Shape visioShape = page.Drop(visioMaster, 1, 1);
            if (visioShape == null)
                return null;

            // Sets the name of the shape
            visioShape.Text = shape.Text;

            // Obtain the size of the drawing page
            Microsoft.Office.Interop.Visio.Cell visioShapeWidth = visioShape.Cells["Width"];
            Microsoft.Office.Interop.Visio.Cell visioShapeHeight = visioShape.Cells["Height"];
            Microsoft.Office.Interop.Visio.Cell visioShapePinX = visioShape.Cells["PinX"];
            Microsoft.Office.Interop.Visio.Cell visioShapePinY = visioShape.Cells["PinY"];
            // The page height is needed to flip the vertical axis. Value-object Y grows downward
            // from the top, while Visio PinY grows upward from the bottom.
            Microsoft.Office.Interop.Visio.Cell pageHeightCell = page.PageSheet.Cells["PageHeight"];
            int pageHeight = pageHeightCell.get_ResultInt(VisUnitCodes.visPoints, 2);

            short shapeRowIndex = 0;
            // The pin is the shape centre, and integer division truncates. For X=100 and Width=75,
            // PinX=137. For a page height of 800, Y=100 and Height=60, PinY=800-100-30=670.
            int shapeInVisioXPosition = shape.X + shape.Width / 2;
            int shapeInVisioYPosition = pageHeight - shape.Y - shape.Height / 2;

            // if the shape is a group the pin point is the top-left corner of the Visio shape
            if (visioMaster.NameU == "Group")
            {
                visioShapeWidth.set_ResultFromInt(VisUnitCodes.visPoints, shape.Width);
                visioShapeHeight.set_ResultFromInt(VisUnitCodes.visPoints, shape.Height);
                visioShapePinX.set_Result(VisUnitCodes.visPoints, shapeInVisioXPosition);
                visioShapePinY.set_Result(VisUnitCodes.visPoints, shapeInVisioYPosition);
            }
            else
            {
                visioShapeWidth.set_ResultFromInt(VisUnitCodes.visPoints, shape.Width);
                visioShapeHeight.set_ResultFromInt(VisUnitCodes.visPoints, shape.Height);
                visioShapePinX.set_ResultFromInt(VisUnitCodes.visPoints, shapeInVisioXPosition);
                visioShapePinY.set_ResultFromInt(VisUnitCodes.visPoints, shapeInVisioYPosition);
            }

            // Task
            if (!string.IsNullOrEmpty(shape.TaskTypeFormula))
            {
                //set the continuality formula
                if (visioShape.get_CellExists("Prop.BpmnTaskType", shapeRowIndex) == -1)
                {
                    visioShape.get_Cells("Prop.BpmnTaskType").FormulaForceU = shape.TaskTypeFormula;
                }
            }

            // SubProcess
            if (!string.IsNullOrEmpty(shape.SubprocessTypeFormula))
            {
                //set the continuality formula
                if (visioShape.get_CellExists("Prop.BpmnSubProcessType", shapeRowIndex) == -1)
                {
                    visioShape.get_Cells("Prop.BpmnSubProcessType").FormulaForceU = shape.SubprocessTypeFormula;
                }
            }

            // Loop
            if (shape.LoopType == "Standard")
            {
                if (visioShape.get_CellExists("Prop.BpmnLoopType", shapeRowIndex) == -1)
                {
                    visioShape.get_Cells("Prop.BpmnLoopType").FormulaForceU = "INDEX(1,Prop.BpmnLoopType.Format)";
                }
            }
            // MultiInstance
            else if (shape.LoopType == "MultiInstance")
            {
                if (visioShape.get_CellExists("Prop.BpmnLoopType", shapeRowIndex) == -1)
                {
                    visioShape.get_Cells("Prop.BpmnLoopType").FormulaForceU = "INDEX(2,Prop.BpmnLoopType.Format)";
                }
            }

            return visioShape;
        }

        protected internal override void ExportDiagram(Microsoft.Office.Interop.Visio.Application visioApplication,
                                                       Microsoft.Office.Interop.Visio.Page page,
                                                       Collaboration diagram)
        {
            // Maps element ids to dropped Visio shapes. Pools, lanes and connectors are added with
            // Add, so a repeated id among them throws.
            Dictionary<string, Microsoft.Office.Interop.Visio.Shape> allShapes = new Dictionary<string, Shape>();

            ArrayList arrayMappers = this.GetVisioMasters(visioApplication);

            List<ShapeVO> shapesVOs = DiagramMapper.CreateShapesVOs(this.Stencil, diagram);
            List<ConnectorVO> connectorsVOs = DiagramMapper.CreateConnectorsVOs(this.Stencil, diagram);

            // Participants and lanes are told apart from other elements only by comparing the
            // value object's master with the stencil's export targets for those element types.
            List<ShapeVO> participantsVOs = shapesVOs.FindAll(shapeVO =>
                                                      shapeVO.Master == this.Stencil.ExportItems[
                                                                                          ElementType.Participant.ToString()].Target);

            List<ShapeVO> elementsVOs = shapesVOs.FindAll(shapeVO =>
                                                  shapeVO.Master != this.Stencil.ExportItems[ElementType.Participant.ToString()].Target  &&
                                                  shapeVO.Master != this.Stencil.ExportItems[ElementType.Lane.ToString()].Target);

            // Elements must be dropped before any pool, because a pool is sized and moved from the
            // bounding region of its member shapes. A duplicate element id keeps the first shape.
            elementsVOs.ForEach(elementShape =>
            {
                if (!allShapes.ContainsKey(elementShape.Id))
                {
                    allShapes.Add(elementShape.Id, DropVisioShape(elementShape, page, arrayMappers));
                }
            });


            foreach (ShapeVO participantVO in participantsVOs)
            {
                // Obtains the participant of the data object first
                Participant participant = diagram.Participants.Find(item => item.Id.ToString().CompareTo(participantVO.Id) == 0);
                // ParticipantAssociation flow elements, PrireNorArtifact artifacts and text
                // annotations are not counted as pool members.
                List<FlowElement> flowElements = participant.Process.FlowElements.FindAll(flowElement => flowElement.ElementType != ElementType.ParticipantAssociation);
                List<Artifact> artifacts = participant.Process.Artifacts.FindAll(artifact => !(artifact is PrireNorArtifact) && artifact.ElementType != ElementType.TextAnnotation);
                List<Shape> poolShapes = new List<Shape>();
                // Every remaining member must already be in allShapes from the element pass, or
                // the indexer throws.
                flowElements.ForEach(flowElement => poolShapes.Add(allShapes[flowElement.Id.ToString()]));
                artifacts.ForEach(artifact => poolShapes.Add(allShapes[artifact.Id.ToString()]));


                Shape visioPool = this.DropVisioPool(participantVO, page, poolShapes, arrayMappers);
                allShapes.Add(participantVO.Id, visioPool);

                // Create the visual lanes
                Array memberShapesVisio = visioPool.ContainerProperties.GetMemberShapes((int)VisContainerFlags.visContainerFlagsExcludeElements);
                Shape swimlaneListMember = page.Shapes.get_ItemFromID((int)memberShapesVisio.GetValue(0));

                List<Lane> participantLanes = new List<Lane>();
                // Only the first lane set of the process provides lanes. A process with no lane
                // set gets a pool without lanes.
                if (participant.Process.LaneSets.Count > 0)
                {
                    participant.Process.LaneSets[0].Lanes.ForEach(lane =>
                    {
                        participantLanes.Add(lane);
                    });
                }

                List<ShapeVO> lanesVOs = new List<ShapeVO>();
                participantLanes.ForEach(lane =>
                {
                    // Each lane is matched to its value object by id. An unmatched lane adds null
                    // to lanesVOs.
                    lanesVOs.Add(shapesVOs.Find(shapeVO => shapeVO.Id.CompareTo(lane.Id.ToString()) == 0));
                });

                // Drops the visual Lanes shapes
                lanesVOs.ForEach(laneVO =>
                {
                    allShapes.Add(laneVO.Id, DropVisioLane(laneVO, swimlaneListMember, visioPool, page, arrayMappers));
                });
            }

            // Connectors are dropped last, once all the shapes they will join exist.
            connectorsVOs.ForEach(connectorVO =>
                {
                    allShapes.Add(connectorVO.Id,
                                  DropConnectorShape(connectorVO, page, arrayMappers));
                });

            this.ConnectShapes(diagram, allShapes);
        }

        private Shape DropVisioLane(ShapeVO shape, Shape visioSwimlane, Shape visioPool, Page page, ArrayList arrayMappers)
        {
            // The formula to the relative position
            int relativePos = 1;

            string masterShape = shape.Master;
            short shapeRowIndex = 0;

            // Get a specific master
            Master visioMaster = GetSpecificMaster(masterShape, arrayMappers);
            if (visioMaster == null)
            {
                return null;
            }

            // Obtengo el numero de lanes para poder ordenar el relative position otra
            if (visioPool.get_CellExists("User.numLanes", shapeRowIndex) == -1)
                relativePos = visioPool.get_Cells("User.numLanes").get_ResultInt(VisUnitCodes.visNumber, 2);

            // Dibujamos los lanes
            Shape visioShape = page.DropIntoList(visioMaster, visioSwimlane, relativePos + 1);
            visioShape.Text = shape.Text;

            if (visioShape == null)
            {
                return null;
            }

            Microsoft.Office.Interop.Visio.Cell visioShapeHeight = visioShape.get_Cells("Height");
            // Lane height and width come straight from the value object in points.
            visioShapeHeight.set_ResultFromInt(VisUnitCodes.visPoints, shape.Height);

            //Obtengo el ancho de la piscina para hacer las lineas de los lanes del mismo tamaño
            Microsoft.Office.Interop.Visio.Cell visioPoolWidth = visioSwimlane.get_Cells("Width");
            int widthPoolSize = visioPoolWidth.get_ResultInt(VisUnitCodes.visPoints, 2);

            Microsoft.Office.Interop.Visio.Cell visioShapeWidth = visioShape.get_Cells("Width");
            visioShapeWidth.set_ResultFromInt(VisUnitCodes.visPoints, shape.Width);

            // Sets the name of the shape
            visioShape.Text = shape.Text;

            return visioShape;
        }

        private Shape DropVisioPool(ShapeVO shape, Page page, List<Shape> poolShapes, ArrayList arrayMappers)
        {
            string masterShape = shape.Master;

            // Get a master shape
            Microsoft.Office.Interop.Visio.Master visioMaster = GetSpecificMaster(masterShape, arrayMappers);
            if (visioMaster == null)
                return null;

            // Aqui se estan dropeando la piscina QQ
            Shape visioList = page.Drop(GetSpecificMaster("Swimlane List", arrayMappers), 1, 1);
            Shape visioShape = page.DropContainer(visioMaster, visioList);

            Microsoft.Office.Interop.Visio.Cell visioShapeWidth = visioList.get_Cells("Width");
            Microsoft.Office.Interop.Visio.Cell visioShapeHeight = visioList.get_Cells("Height");

            // Width and height are set on the list rather than on the container shape itself.
            visioShapeWidth.set_ResultFromInt(VisUnitCodes.visPoints, shape.Width);
            visioShapeHeight.set_ResultFromInt(VisUnitCodes.visPoints, shape.Height);

            visioShape.Text = shape.Text;

            // .. The container is Visio "Prirenor" container. Set visibility to the shap
            short shapeRowIndex = 0;
            // These user cells are written only when the master defines them. They tag the
            // container as a pool and set its style and phase display.
            if (visioShape.get_CellExists("User.msvShapeCategories", shapeRowIndex) == -1)
                visioShape.get_Cells("User.msvShapeCategories").FormulaForceU = "\"CFF Container;Pool\"";
            if (visioShape.get_CellExists("User.visCFFStyle", shapeRowIndex) == -1)
                visioShape.get_Cells("User.visCFFStyle").set_ResultFromInt(VisUnitCodes.visNumber, 7);
            if (visioShape.get_CellExists("User.visShowPhase", shapeRowIndex) == -1)
                visioShape.get_Cells("User.visShowPhase").set_ResultFromInt(VisUnitCodes.visNumber, 0);

            // With no member shapes, the pool is left where it was dropped at (1,1).
            if (poolShapes.Count > 0)
            {
                // Needs to resize the pool in order to draw its flow elements
                Selection selection = page.CreateSelection(VisSelectionTypes.visSelTypeEmpty,
                                                   VisSelectMode.visSelModeSkipSuper, System.Reflection.Missing.Value);

                // Starts the selection
                poolShapes.ForEach(poolShape => selection.Select(poolShape, (short)VisSelectArgs.visSelect));

                // Obtains a region from the selection
                Shape regionSelection = selection.DrawRegion(0, 0, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value);

                // Obtains the position from the selection
                Cell regionPinX = regionSelection.Cells["PinX"];
                Cell regionPinY = regionSelection.Cells["PinY"];
                int x = regionPinX.get_ResultInt(VisUnitCodes.visPoints, 2);
                int y = regionPinY.get_ResultInt(VisUnitCodes.visPoints, 2);

                // The temporary region shape is deleted as soon as its position has been read, so
                // it does not remain on the page.
                regionSelection.Delete();

                selection = page.CreateSelection(VisSelectionTypes.visSelTypeSingle,
                                                VisSelectMode.visSelModeSkipSuper, visioShape);

                // Moves the pool selected
                // shapes individually
                int visioPoolPosX = visioShape.Cells["PinY"].get_ResultInt(VisUnitCodes.visPoints, 2);
                int visioPoolPosY = visioShape.Cells["PinX"].get_ResultInt(VisUnitCodes.visPoints, 2);
                // The pool moves by the gap between the region centre and its own pin. For a
                // region at (400,300) and a pool pin at (200,500), the move is (200,-200), which
                // centres the pool on its members.
                selection.Move(x - visioPoolPosY, y - visioPoolPosX, VisUnitCodes.visPoints);
            }

            return visioShape;
           
        }
    }
}
