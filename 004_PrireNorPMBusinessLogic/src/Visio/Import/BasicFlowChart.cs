using System.Collections.Generic;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Visio;
using PrireNor.PM.BusinessEntities.Visio.ValueObjects;
using PrireNor.PM.BusinessLogic.Visio.Mappers;
using Microsoft.Office.Interop.Visio;

namespace PrireNor.PM.BusinessLogic.Visio.Import
{
    /// <summary>
    /// Description: Class that handles the information of a shape and transforms it into value objects
    /// </summary>
    internal class BasicFlowChart : Importer
    {
        /// <summary>
        /// When inherited by a class, imports a participant contained in a pageShape and transform 
        /// it into a shapeVO
        /// </summary>
        /// <param name="shape">Object to import</param>
        /// <param name="page">Source page</param>
        /// <returns>Instance of ShapeVO containing the shape information</returns>
        protected override ShapeVO ImportParticipant(Shape shape, Page page)
        {
            // Gets the needed information for the participant
            Cell shapeWidth = shape.Cells["Width"];
            // Visio measures PinY upward from the bottom of the page, so later lines subtract it
            // from the page height to get a top-down coordinate.
            Cell shapeHeight = shape.Cells["Height"];
            Cell shapeX = shape.Cells["PinX"];
            Cell shapeY = shape.Cells["PinY"];

            Cell pageSheight = page.PageSheet.Cells["PageHeight"];
            // ResultInt with visPoints turns the page height into whole points, so fractions of a
            // point are dropped.
            int pageHeight = pageSheight.ResultInt[VisUnitCodes.visPoints, 2];

            // X and Y use the pin point itself, not the top-left corner, and Y is moved down by a
            // fixed 50 points; participants are placed differently from plain shapes.
            ShapeVO shapeConverted = new ShapeVO
            {
                Id = shape.UniqueID[1],
                Width = shapeWidth.ResultInt[VisUnitCodes.visPoints, 2],
                Height = shapeHeight.ResultInt[VisUnitCodes.visPoints, 2],
                X = shapeX.ResultInt[VisUnitCodes.visPoints, 2],
                Y = pageHeight - shapeY.ResultInt[VisUnitCodes.visPoints, 2] + 50,
                Text = shape.Text,
                Master = CleanMasterName(shape)
            };

            return shapeConverted;
        }

        /// <summary>
        /// When inherited by a class, imports a milestone contained in a BaseElement and transform 
        /// it into a shapeVO
        /// </summary>
        /// <param name="shape">Object to import</param>
        /// <returns>Instance of ShapeVO containing the shape information</returns>
        protected override ShapeVO ImportMilestone(Shape shape)
        {
            // Gets the Location information for the milestone
            Cell shapeX = shape.Cells["PinX"];

            // Only the horizontal position and the width are read; a milestone gets no height and
            // no vertical position.
            Cell shapeWidth = shape.Cells["Width"];
            
            ShapeVO milestoneConverted = new ShapeVO();

            milestoneConverted.Id = shape.UniqueID[1];
            milestoneConverted.Text = shape.Text;
            milestoneConverted.Master = CleanMasterName(shape);
            // Milestones are always pinned to the top edge, whatever their place on the page.
            milestoneConverted.Y = 0;
            // The pin X is moved left by 50 points; a shape pinned at 300 gives X = 250.
            milestoneConverted.X = shapeX.ResultInt[VisUnitCodes.visPoints, 2] - 50;
            milestoneConverted.Width = shapeWidth.ResultInt[VisUnitCodes.visPoints, 2];

            // This mapper is set up here but is not used to build the returned value.
            ShapeMapper m = new ShapeMapper();
            m.Items = this.Stencil.ImportItems;
            
            return milestoneConverted;
        }
        
        /// <summary>
        /// When inherited by a class, imports a base shape type and transform 
        /// it into a shapeVO
        /// </summary>
        /// <param name="shape">Object to import</param>
        /// <param name="page">Source page</param>
        /// <returns>Instance of ShapeVO containing the shape information</returns>
        protected override ShapeVO ImportShape(Shape shape, Page page)
        {
            // The cleaned master name is what GetShapes and GetRemainingShapes match against, so
            // it has to agree with the stencil's import names.
            string shapeTypeName = CleanMasterName(shape);

            // Gets the Location information for shape
            Cell shapeWidth = shape.Cells["Width"];
            Cell shapeHeight = shape.Cells["Height"];
            Cell shapeX = shape.Cells["PinX"];
            Cell shapeY = shape.Cells["PinY"];

            Cell pageSheight = page.PageSheet.Cells["PageHeight"];
            int pageHeight = pageSheight.ResultInt[VisUnitCodes.visPoints, 2];

            ShapeVO shapeConverted = new ShapeVO
            {
                Id = shape.UniqueID[1],
                Text = shape.Text,
                Master = shapeTypeName,
                Width = shapeWidth.ResultInt[VisUnitCodes.visPoints, 2],
                Height = shapeHeight.ResultInt[VisUnitCodes.visPoints, 2],
                X = shapeX.ResultInt[VisUnitCodes.visPoints, 2] - (shapeWidth.ResultInt[VisUnitCodes.visPoints, 2] / 2),
                Y = pageHeight - shapeY.ResultInt[VisUnitCodes.visPoints, 2] - (shapeHeight.ResultInt[VisUnitCodes.visPoints, 2] / 2)
            };

            return shapeConverted;
        }

        /// <summary>
        /// When inherited by a class, imports a base connector type and transform 
        /// it into a ConnectorVO
        /// </summary>
        /// <param name="shape">Object to import</param>
        /// <returns>Instance of ConnectorVO containing the shape information</returns>
        protected override ConnectorVO ImportConnector(Shape shape)
        {
            string shapeTypeName = CleanMasterName(shape);

            ConnectorVO connectorConverted = new ConnectorVO
            {
                Id = shape.UniqueID[1],
                Text = shape.Text,
                Master = shapeTypeName
            };

            return connectorConverted;
        }

        /// <summary>
        /// Returns the participant shapes from a collection of shapes.
        /// </summary>
        /// <param name="pageShapes">A collection of shapes.</param>
        /// <returns>Collection of participant shapes</returns>
        protected override List<Shape> GetParticipants(List<Shape> pageShapes)
        {
            // Only the participant templates are searched, so a shape is picked when its cleaned
            // master name has a participant template.
            var importR = this.Stencil.ImportItems[ElementType.Participant];

            List<Shape> colShpParcip = new List<Shape>();
            foreach (Shape sItem in pageShapes)
            {
                string shapeTypeName = CleanMasterName(sItem);
                // A name with no matching template is expected to give null, and that shape is
                // skipped instead of raising an error.
                ElementTemplate item = importR[shapeTypeName];
                if (item != null)
                {
                    colShpParcip.Add(sItem);
                }
            }

            return colShpParcip;
        }

        /// <summary>
        /// Returns the shapes for an element type
        /// </summary>
        /// <param name="elementType">Element type</param>
        /// <param name="pageShapes">Shapes contained in the page</param>
        /// <returns>All shapes for the specified element type</returns>
        protected override List<Shape> GetShapes(ElementType elementType, List<Shape> pageShapes)
        {
            // This works like GetParticipants but for any element type; a shape whose name matches
            // templates of several types is returned for each of those types.
            var importR = this.Stencil.ImportItems[elementType];

            List<Shape> colShpParcip = new List<Shape>();
            foreach (Shape sItem in pageShapes)
            {
                string shapeTypeName = CleanMasterName(sItem);
                ElementTemplate item = importR[shapeTypeName];
                if (item != null)
                {
                    colShpParcip.Add(sItem);
                }
            }

            return colShpParcip;
        }

        /// <summary>
        /// Returns shapes for components others than participant, milestone, connector, 
        /// swimlane, artifact and message shape types
        /// </summary>
        /// <param name="allShapes">All Shapes</param>
        /// <returns>List of shapes corresponding to other components</returns>
        protected override List<Shape> GetRemainingShapes(List<Shape> allShapes)
        {
            // Deleting components already considered
            var importR = new ElementTemplateCollection();
            // The stencil's items are copied into a new collection, so the removals below leave
            // the stencil itself unchanged.
            importR.AddRange(this.Stencil.ImportItems);

            // Targets are compared against the enum names as strings, so a template whose Target
            // is spelled differently is never removed here.
            importR.RemoveAll(delegate(ElementTemplate importItem) { return importItem.Target == ElementType.Participant.ToString(); });
            importR.RemoveAll(delegate(ElementTemplate importItem) { return importItem.Target == ElementType.Milestone.ToString(); });
            importR.RemoveAll(delegate(ElementTemplate importItem) { return importItem.Target == "Connector"; });
            importR.RemoveAll(delegate(ElementTemplate importItem) { return importItem.Target == "Swimlane"; });
            importR.RemoveAll(delegate(ElementTemplate importItem) { return importItem.Target == "Artifact"; });
            importR.RemoveAll(delegate(ElementTemplate importItem) { return importItem.Target == ElementType.MessageFlow.ToString(); });

            // Getting shapes of other elements
            List<Shape> colShpParcip = new List<Shape>();
            // What is left is every shape whose master matches none of the kinds removed above.
            foreach (Shape sItem in allShapes)
            {
                string shapeMaster = CleanMasterName(sItem);
                ElementTemplate item = importR[shapeMaster];
                if (item != null)
                {
                    colShpParcip.Add(sItem);
                }
            }

            return colShpParcip;
        }

        /// <summary>
        /// Cleans the master name property of the specified shape (Removing language dependency names and translating names)
        /// </summary>
        /// <param name="shape">Shape with master name</param>
        /// <returns>Cleaned value</returns>
        private static string CleanMasterName(Shape shape)
        {
            // NameU is used first because the localized Name changes with the Office language;
            // Name is only a fallback when NameU is empty.
            string shapeTypeName = string.IsNullOrEmpty(shape.Master.NameU) ? shape.Master.Name : shape.Master.NameU;

            // Master names can have a numeric suffix after the dot when a master is copied, so
            // prefixes are matched; Spanish and English names go to the same English key.
            if (shapeTypeName.StartsWith("Conector dinámico") || shapeTypeName.StartsWith("Dynamic connector."))
            {
                shapeTypeName = "Dynamic connector";
            }
            else if (shapeTypeName.StartsWith("Proceso.") || shapeTypeName.StartsWith("Process."))
            {
                shapeTypeName = "Process";
            }
            else if (shapeTypeName.StartsWith("Proceso predefinido."))
            {
                shapeTypeName = "Predefined process";
            }
            else if (shapeTypeName.StartsWith("Master.166") || shapeTypeName.StartsWith("Documento.") || shapeTypeName.StartsWith("Document."))
            {
                // Several prefixes give "Document", and one of them is a bare generic master name.
                shapeTypeName = "Document";
            }
            else if (shapeTypeName.StartsWith("Separador"))
            {
                shapeTypeName = "Separator";
            }
            else if (shapeTypeName.StartsWith("Marcador pos. horiz."))
            {
                shapeTypeName = "Horizontal holder";
            }
            else if (shapeTypeName.StartsWith("Terminator."))
            {
                shapeTypeName = "Terminator";
            }
            else if (shapeTypeName.StartsWith("Annotation."))
            {
                shapeTypeName = "Annotation";
            }

            // A name that matches no prefix is returned unchanged and has to match a stencil entry
            // as it stands.
            return shapeTypeName;
        }
    }
}
