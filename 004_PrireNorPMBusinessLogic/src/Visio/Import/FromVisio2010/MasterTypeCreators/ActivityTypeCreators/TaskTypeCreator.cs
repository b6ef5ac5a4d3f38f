using Microsoft.Office.Interop.Visio;
using PrireNor.PM.BusinessEntities.Visio.ValueObjects;

namespace PrireNor.PM.BusinessLogic.Visio.Import.FromVisio2010.MasterTypeCreators.ActivityTypeCreators
{
    /// <summary>
    /// Keeps the task kind of a task shape: its BpmnTaskType formula, which the Visio 2010 exporter writes
    /// back (Visio2010, TaskTypeFormula).
    /// </summary>
    internal class TaskTypeCreator : IActivityTypeCreator
    {
        public void CreateActivityType(Shape shape, ShapeVO shapeVO)
        {
            short index = 0;
            if (shape.get_CellExists("Prop.BpmnTaskType", index) == -1)
            {
                shapeVO.TaskTypeFormula = shape.get_Cells("Prop.BpmnTaskType").FormulaU;
            }
        }
    }
}
