/*
 * Sets the Master name of an imported gateway from the number inside the INDEX( call of the
 * shape's Prop.BpmnGatewayType formula: 1 gives Inclusive, 2 Complex, 3 Parallel, and any other
 * number gives Exclusive. If the shape has no such property, or its formula has no INDEX(, Master
 * is left untouched.
 */
using System;
using Microsoft.Office.Interop.Visio;
using PrireNor.PM.BusinessEntities.Visio.ValueObjects;

namespace PrireNor.PM.BusinessLogic.Visio.Import.FromVisio2010.MasterTypeCreators
{
    /// <summary>
    /// The master of a gateway, from its BpmnGatewayType field (Exclusive; Inclusive; Complex; Parallel),
    /// read as ArtifactTypeCreator reads the artifact type.
    /// </summary>
    class GatewayTypeCreator : MasterTypeCreator
    {
        public override void CreateMasterType(Shape shape, ShapeVO shapeVO)
        {
            Int16 rownum = 0;
            string tempFormula = string.Empty;
            // Visio's COM interface reports true as -1, so the formula is read only when the cell
            // exists; reading a missing cell would throw.
            if (shape.get_CellExists("Prop.BpmnGatewayType", rownum) == -1)
            {
                tempFormula = shape.get_Cells("Prop.BpmnGatewayType").FormulaU;
            }

            // An empty formula or one without INDEX( is a fixed value rather than a list choice,
            // so no gateway type can be derived from it.
            if (string.IsNullOrEmpty(tempFormula) || !tempFormula.Contains("INDEX("))
            {
                return;
            }

            // Drops everything before INDEX(, so the number starts at offset 6, which is the
            // length of "INDEX(".
            tempFormula = tempFormula.Substring(tempFormula.IndexOf("INDEX("));
            // Counts the characters between "INDEX(" and the first comma; for "INDEX(2,..." the
            // comma is at 7, giving 1.
            int length = tempFormula.IndexOf(",") - 6;
            // Taking that length from offset 6 gives the code; with the example above this is "2",
            // which selects Complex Gateway.
            int gatewayTypeCode = Convert.ToInt16(tempFormula.Substring(6, length));

            switch (gatewayTypeCode)
            {
                case 1:
                    shapeVO.Master = "Inclusive Gateway";
                    break;
                case 2:
                    shapeVO.Master = "Complex Gateway";
                    break;
                case 3:
                    shapeVO.Master = "Parallel Gateway";
                    break;
                default:
                    shapeVO.Master = "Exclusive Gateway";
                    break;
            }
        }
    }
}
