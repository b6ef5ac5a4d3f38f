/*
 * Converts a Visio participant shape into a ShapeVO holding its id, text, master name and an
 * integer bounding box in points. The Y axis is flipped so that the origin sits at the top of the
 * page.
 */
using PrireNor.PM.BusinessEntities.Visio;
using PrireNor.PM.BusinessEntities.Visio.ValueObjects;
using System.Windows.Forms;

namespace PrireNor.PM.BusinessLogic.Visio.Import
{
    using Visio = Microsoft.Office.Interop.Visio;

    class FrapuBPMN: Importer
    {
        #region Overrides

        protected override ShapeVO ImportParticipant(Visio.Shape shape, Visio.Page page)
        {
            Visio.Cell widthCell = shape.Cells["Width"];
            Visio.Cell heightCell = shape.Cells["Height"];
            Visio.Cell pinXCell = shape.Cells["PinX"];
            Visio.Cell pinYCell = shape.Cells["PinY"];
            Visio.Cell pageHeightCell = page.PageSheet.Cells["PageHeight"];

            // Visio's Y coordinate grows upward from the bottom edge, so the page height is needed
            // to flip it.
            int pageHeight = pageHeightCell.get_ResultInt(50, 2); // In visio the Y coordinate start in botton

            ShapeVO connectorShape = new ShapeVO();
            connectorShape.Id = shape.get_UniqueID(1);
            connectorShape.Width = widthCell.get_ResultInt(Visio.VisUnitCodes.visPoints, 2);
            connectorShape.Height = heightCell.get_ResultInt(Visio.VisUnitCodes.visPoints, 2);
            // The pin is the shape's centre, so half the width is subtracted to reach the left
            // edge.
            connectorShape.X = pinXCell.get_ResultInt(Visio.VisUnitCodes.visPoints, 2) - (int)(connectorShape.Width / 2);
            // Example: page height 600, PinY 500 and height 40 give Y = 600 - 500 - 20 = 80, the
            // top edge measured downward.
            connectorShape.Y = pageHeight - pinYCell.get_ResultInt(Visio.VisUnitCodes.visPoints, 2) - (int)(connectorShape.Height / 2);
            connectorShape.Text = shape.Text;
            connectorShape.Master = shape.Master.Name;

            return connectorShape;
        }//ImportParticipant

        #endregion
    }
}
