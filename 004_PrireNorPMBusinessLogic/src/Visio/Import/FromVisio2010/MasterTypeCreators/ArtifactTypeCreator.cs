/*
 * Sets a shape value object's master name from the artifact type code held in the formula of the
 * Visio shape's Prop.BpmnArtifactType cell.
 */
using System;
using Microsoft.Office.Interop.Visio;
using PrireNor.PM.BusinessEntities.Visio.ValueObjects;

namespace PrireNor.PM.BusinessLogic.Visio.Import.FromVisio2010.MasterTypeCreators
{
    class ArtifactTypeCreator : MasterTypeCreator
    {
        public override void CreateMasterType(Shape shape, ShapeVO shapeVO)
        {
            Int16 rownum = 0;
            string tempFormula = string.Empty;
            // get_CellExists returns -1 for true; when the cell is absent or its formula is empty,
            // Master is left as it was.
            if (shape.get_CellExists("Prop.BpmnArtifactType", rownum) == -1)
            {
                tempFormula = shape.get_Cells("Prop.BpmnArtifactType").FormulaU;
            }

            if (string.IsNullOrEmpty(tempFormula))
            {
                return;
            }

            // The code is the text between "INDEX(" and the next comma, and that comma must fall
            // within the 37-character window taken here. Example: a window starting "INDEX(2," has
            // its comma at 7, so Substring(6, 1) yields "2" and Master becomes "Text Annotation".
            tempFormula = tempFormula.Substring(tempFormula.IndexOf("INDEX("), 37);
            int startIndex = tempFormula.IndexOf(",") - 6;
            int artifactTypeCodeFromVisio = Convert.ToInt16(tempFormula.Substring(6, startIndex));

            switch (artifactTypeCodeFromVisio)
            {
                case 1:
                    shapeVO.Master = "Group";
                    break;
                case 2:
                    shapeVO.Master = "Text Annotation";
                    break;
                // Any other code, including 0, maps to Data Object.
                default:
                    shapeVO.Master = "Data Object";
                    break;
            }
        }
    }
}
