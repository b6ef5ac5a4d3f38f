using System;
using System.Collections.Generic;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Visio;
using PrireNor.PM.BusinessEntities.Visio.ValueObjects;
using Microsoft.Office.Interop.Visio;

namespace PrireNor.PM.BusinessLogic.Visio.Import
{
    /// <summary>
    /// Responsible for handling the import of elements coming from the Visio stencil - ITPProcessModeler 
    /// </summary>
    internal class ITPProcessModeler : Importer
    {
        #region Protected methods

        /// <summary>
        /// Extract all the information of the shape for a specified page.
        /// </summary>
        /// <param name="shape">The Visio shape</param>
        /// <param name="page">The Visio page</param>
        /// <returns>Shape coordinates,dimensions, text and id</returns>
        protected override ShapeVO ImportParticipant(Shape shape, Page page)
        {
            // Dimensions and the pin are read in points as integers, so every ImportParticipant
            // coordinate is whole points with any fraction lost.
            var widthVl = shape.Cells["Width"];
            var heightVl = shape.Cells["Height"];
            var pinXVl = shape.Cells["PinX"];
            var pinYVl = shape.Cells["PinY"];
            var pageHeightVl = page.PageSheet.Cells["PageHeight"];
            // Visio measures Y upward from the bottom of the page, so the page height is needed to
            // flip it into a top-down Y below.
            int pageHeight = pageHeightVl.ResultInt[(short)VisUnitCodes.visPoints, 2];
            var shapeVO = new ShapeVO
            {
                Id = shape.UniqueID[(short)VisUniqueIDArgs.visGetOrMakeGUID],
                Width = widthVl.ResultInt[(short)VisUnitCodes.visPoints, 2],
                Height = heightVl.ResultInt[(short)VisUnitCodes.visPoints, 2]
            };
            // PinX is the shape's centre, so half the width is subtracted to get the left edge; a
            // 100-wide shape pinned at 300 gives X = 250.
            shapeVO.X = pinXVl.ResultInt[(short)VisUnitCodes.visPoints, 2] - (shapeVO.Width / 2);
            // Y is flipped and moved to the top edge: page height 800, PinY 600, height 40 gives
            // 800 - 600 - 20 = 180.
            shapeVO.Y = pageHeight - pinYVl.ResultInt[(short)VisUnitCodes.visPoints, 2] - (shapeVO.Height / 2);
            shapeVO.Text = shape.Text;
            // Master.Name is kept as is here, unlike connectors, whose master name goes through
            // CleanMasterName.
            shapeVO.Master = shape.Master.Name;
            return shapeVO;
        }

        /// <summary>
        /// Extract all the information of the shape for a specified connector.
        /// </summary>
        /// <param name="shape">The Visio shape</param>
        /// <returns>Shape coordinates,dimensions, text and id</returns>
        protected override ConnectorVO ImportConnector(Shape shape)
        {
            // Numbered or renamed connector masters are folded into "Sequence Flow" so they match
            // the single template name.
            string masterName = CleanMasterName(shape);

            var connectorShape = new ConnectorVO
            {
                Id = shape.UniqueID[(short)VisUniqueIDArgs.visGetOrMakeGUID],
                Text = shape.Text,
                Master = masterName
            };

            return connectorShape;
        }

        /// <summary>
        /// Handles the shape reading given the supported elements.
        /// </summary>
        /// <param name="elementType">The type of the shape to get.</param>
        /// <param name="pageShapes">The shapes.</param>
        /// <returns>A list of shapes</returns>
        protected override List<Shape> GetShapes(ElementType elementType, List<Shape> pageShapes)
        {
            // A shape is kept only when its cleaned master name maps to a template for the
            // requested element type; all other shapes on the page are skipped.
            ElementTemplateCollection importItems = Stencil.ImportItems[elementType];
            List<Shape> shapes = new List<Shape>();

            foreach (Shape shape in pageShapes)
            {
                string masterName = CleanMasterName(shape);
                ElementTemplate importItem = importItems[masterName];

                if (importItem != null)
                {
                    shapes.Add(shape);
                }
            }

            return shapes;
        }

        /// <summary>
        /// Gets the remaining shapes of the specified shapes as result of
        /// excluding all supported and unsupported ITP BPM elements.
        /// </summary>
        /// <param name="allShapes">All shapes.</param>
        /// <returns></returns>
        protected override List<Shape> GetRemainingShapes(List<Shape> allShapes)
        {
            // A fresh collection is built and filled so that removing the core types below leaves
            // Stencil.ImportItems itself unchanged.
            ElementTemplateCollection remainingTemplates = new ElementTemplateCollection();
            remainingTemplates.AddRange(this.Stencil.ImportItems);
            // Events, lanes, pools, gateways, tasks and sub-processes are removed because the
            // typed GetShapes calls handle them; any other template the stencil defines is what
            // stays here.
            remainingTemplates.RemoveAll(importItem => importItem.Target == "Event");
            remainingTemplates.RemoveAll(importItem => importItem.Target == ElementType.Lane.ToString());
            remainingTemplates.RemoveAll(importItem => importItem.Target == ElementType.Participant.ToString());
            remainingTemplates.RemoveAll(importItem => importItem.Target == "Gateway");
            remainingTemplates.RemoveAll(importItem => importItem.Target == ElementType.AbstractTask.ToString());
            remainingTemplates.RemoveAll(importItem => importItem.Target == ElementType.SubProcess.ToString());

            List<Shape> shapes = new List<Shape>();

            foreach (Shape shape in allShapes)
            {
                string masterName = CleanMasterName(shape);
                ElementTemplate importItem = remainingTemplates[masterName];

                if (importItem != null)
                {
                    shapes.Add(shape);
                }
            }
            return shapes;
        }

        /// <summary>
        /// Cleans the master name of the specified connector shape.
        /// </summary>
        /// <param name="shape">The connector shape.</param>
        /// <returns></returns>
        private static string CleanMasterName(Shape shape)
        {
            // NameU is the universal name, which does not change with the Visio UI language, so
            // matching on it works across localized installs.
            string masterName = shape.Master.NameU;
            // StartsWith matches masters with suffixes, such as copies Visio numbers with a
            // trailing ".n", so they map to the same template.
            if (masterName.StartsWith("Sequence Flow"))
            {
                masterName = "Sequence Flow";
            }
            else if (masterName.StartsWith("Dynamic connector"))
            {
                masterName = "Sequence Flow";
            }
            return masterName;
        }

        #endregion
    }
}
