/*
 * Turns Visio shapes into value objects, reading each size and position cell as a whole number of
 * millimetres and taking the id from the shape's unique GUID. Participants and other shapes both
 * measure Y down from the page top, while connectors get only id, text and master name. The two
 * shape readers differ only in X: ordinary shapes move from the pin to the left edge, but
 * participants and horizontal lanes keep the pin value.
 */
namespace PrireNor.PM.BusinessLogic.Visio.Import
{
    using PrireNor.PM.BusinessEntities.Visio.ValueObjects;
    using Microsoft.Office.Interop.Visio;
    using PrireNor.PM.BusinessEntities.BPMN20;

    class iServerBPMN : Importer
    {
        protected override ShapeVO ImportParticipant(Microsoft.Office.Interop.Visio.Shape shape, Page page)
        {
            Cell width = shape.Cells["Width"];
            Cell height = shape.Cells["Height"];
            Cell x = shape.Cells["PinX"];
            Cell y = shape.Cells["PinY"];
            Cell pageHeight = page.PageSheet.Cells["PageHeight"];
            // Page height is read in the same unit, so the Y flip below subtracts like measures.
            int pageHeightResult = pageHeight.get_ResultInt((short)VisUnitCodes.visMillimeters, 2);

            ShapeVO shapeVO = new ShapeVO();
            // visGetOrMakeGUID gives a shape with no GUID a new one, so reading the id can change
            // the document.
            shapeVO.Id = shape.get_UniqueID((short)VisUniqueIDArgs.visGetOrMakeGUID);
            shapeVO.Width = width.get_ResultInt((short)VisUnitCodes.visMillimeters, 2);
            shapeVO.Height = height.get_ResultInt((short)VisUnitCodes.visMillimeters, 2);
            shapeVO.X = x.get_ResultInt((short)VisUnitCodes.visMillimeters, 2);
            // Flips Visio's upward Y and removes half the height with integer division: page 297,
            // PinY 200 and height 41 give 297 - 200 - 20 = 77.
            shapeVO.Y = pageHeightResult - y.get_ResultInt((short)VisUnitCodes.visMillimeters, 2) - (shapeVO.Height / 2);
            shapeVO.Text = shape.Text;
            shapeVO.Master = shape.Master.Name;
            return shapeVO;
        }

        protected override ShapeVO ImportShape(Microsoft.Office.Interop.Visio.Shape shape, Page page)
        {
            Cell width = shape.Cells["Width"];
            Cell height = shape.Cells["Height"];
            Cell x = shape.Cells["PinX"];
            Cell y = shape.Cells["PinY"];
            Cell pageHeight = page.PageSheet.Cells["PageHeight"];
            int pageHeightResult = pageHeight.get_ResultInt((short)VisUnitCodes.visMillimeters, 2);

            ShapeVO shapeVO = new ShapeVO();
            shapeVO.Id = shape.get_UniqueID((short)VisUniqueIDArgs.visGetOrMakeGUID);
            shapeVO.Text = shape.Text;
            shapeVO.Master = shape.Master.Name;
            shapeVO.Width = width.get_ResultInt((short)VisUnitCodes.visMillimeters, 2);
            shapeVO.Height = height.get_ResultInt((short)VisUnitCodes.visMillimeters, 2);

            // Horizontal lane masters, matched by these literal names, keep PinX as X; every other
            // shape gets PinX minus half its width, so PinX 100 and width 30 give X 85.
            if (shape.Master.Name == "Horizontal Lane" || shape.Master.Name == "Horizontal Lane (Connector Points)")
            {
                shapeVO.X = x.get_ResultInt((short)VisUnitCodes.visMillimeters, 2);
            }
            else
            {
                shapeVO.X = x.get_ResultInt((short)VisUnitCodes.visMillimeters, 2) - (shapeVO.Width / 2);    
            }         

            shapeVO.Y = pageHeightResult - y.get_ResultInt((short)VisUnitCodes.visMillimeters, 2) - (shapeVO.Height / 2);

            return shapeVO;
        }

        protected override ConnectorVO ImportConnector(Microsoft.Office.Interop.Visio.Shape shape)
        {            
            ConnectorVO connectorVO = new ConnectorVO()
            {
                Id = shape.get_UniqueID((short)VisUniqueIDArgs.visGetOrMakeGUID),
                Text = shape.Text,
                Master = shape.Master.Name
            };
            return connectorVO;
        }
    }
}
