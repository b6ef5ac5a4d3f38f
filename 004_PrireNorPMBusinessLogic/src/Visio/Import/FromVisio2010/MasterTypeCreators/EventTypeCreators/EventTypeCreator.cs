/*
 * Sets a Visio shape's value-object master from the shape's Prop.BpmnEventType cell. The character
 * at index 6 of the cell formula is read as a digit and matched against EventableMasterTypeEnum,
 * and the matching TriggerTypes factory builds the master. Shapes without the cell, with an empty
 * formula, or with an unmatched digit leave shapeVO unchanged.
 */
using System;
using Microsoft.Office.Interop.Visio;
using PrireNor.PM.BusinessEntities.Visio.ValueObjects;
using PrireNor.PM.BusinessEntities.Visio;

namespace PrireNor.PM.BusinessLogic.Visio.Import.FromVisio2010.MasterTypeCreators.EventTypeCreators
{
    /// <summary>
    /// Class that represents a event Trigger type creator
    /// </summary>
    internal class EventTypeCreator : MasterTypeCreator
    {

        public override void CreateMasterType(Shape shape, ShapeVO shapeVO)
        {
            string triggerTypeValue = string.Empty;
            // Passed as the locale-specific flag of get_CellExists; 0 means the cell name is given
            // in universal syntax.
            short sectionArg = 0;

            //Verify if prop.bpmntriggertype exists
            if (shape.get_CellExists("Prop.BpmnEventType", sectionArg) == -1)
            {
                // Reached only when get_CellExists returned -1. FormulaU gives the cell's formula
                // text in universal syntax.
                triggerTypeValue = shape.get_Cells("Prop.BpmnEventType").FormulaU;
            }

            if (string.IsNullOrEmpty(triggerTypeValue))
            {
                return;
            }
            // Substring(6, 1) needs a formula at least seven characters long, otherwise it throws
            // ArgumentOutOfRangeException. A non-digit in that position makes Convert.ToInt16
            // throw FormatException.
            int triggerTypeNumber = Convert.ToInt16(triggerTypeValue.Substring(6, 1));
            switch (triggerTypeNumber)
            {
                case (int)EventableMasterTypeEnum.Start:
                    shapeVO.Master = TriggerTypes.StartTriggerType.CreateTriggerType(shape);
                    break;
                case (int)EventableMasterTypeEnum.IntermediateCatch:
                    shapeVO.Master = TriggerTypes.IntermediateTriggerType.CreateTriggerType(shape);
                    break;
                case (int)EventableMasterTypeEnum.IntermediateThrow:
                    // Intermediate throw events use CreateThrowTriggerType on the same
                    // IntermediateTriggerType factory that catch events use.
                    shapeVO.Master = TriggerTypes.IntermediateTriggerType.CreateThrowTriggerType(shape);
                    break;
                case (int)EventableMasterTypeEnum.End:
                    shapeVO.Master = TriggerTypes.EndTriggerType.CreateTriggerType(shape);
                    break;
                default:
                   break;
            }
        }
    }
}
