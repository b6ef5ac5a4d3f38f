using Microsoft.Office.Interop.Visio;
using PrireNor.PM.BusinessEntities.Visio.ValueObjects;

namespace PrireNor.PM.BusinessLogic.Visio.Import.FromVisio2010.MasterTypeCreators.ActivityTypeCreators
{
    /// <summary>
    /// Keeps the sub-process kind of a sub-process shape: its BpmnSubProcessType formula, which the
    /// Visio 2010 exporter writes back (Visio2010, SubprocessTypeFormula).
    /// </summary>
    internal class SubProcessTypeCreator : IActivityTypeCreator
    {
        public void CreateActivityType(Shape shape, ShapeVO shapeVO)
        {
            short index = 0;
            if (shape.get_CellExists("Prop.BpmnSubProcessType", index) == -1)
            {
                shapeVO.SubprocessTypeFormula = shape.get_Cells("Prop.BpmnSubProcessType").FormulaU;
            }
        }
    }
}
