/*
 * Picks a shape value object's Master from the number n in the INDEX(n,...) call of its
 * Prop.BpmnElementType formula: 4 and 5 each set a fixed master name, while any other n, or no
 * formula, leaves Master unchanged.
 */
using System;
using PrireNor.PM.BusinessEntities.Visio;
using PrireNor.PM.BusinessEntities.Visio.ValueObjects;
using Microsoft.Office.Interop.Visio;

namespace PrireNor.PM.BusinessLogic.Visio.Import.FromVisio2010.MasterTypeCreators
{
    class ContainerTypeCreator : MasterTypeCreator
    {
        public override void CreateMasterType(Shape shape, ShapeVO shapeVO)
        {
            short row = 0;

            string formula = string.Empty;

            if (shape.get_CellExists("Prop.BpmnElementType", row) == -1)
            {
                formula = shape.Cells["Prop.BpmnElementType"].FormulaU;
            }            

            if (string.IsNullOrEmpty(formula))
            {
                return;
            }
            formula = formula.Substring(formula.IndexOf("INDEX("), 36);

            // For "INDEX(5,Prop.BpmnElementType.Format)" the comma is at 7, so index is 1 and "5"
            // is parsed.
            int index = formula.IndexOf(",") - 6;
            int identifier = Convert.ToInt16(formula.Substring(6, index));

            if (identifier == 4)
            {
                shapeVO.Master = "CFF Container";
            }

            //for pool (participant)
            if (identifier == 5)
            {
                shapeVO.Master = "Pool / Lane";
            }

        }
    }
}
