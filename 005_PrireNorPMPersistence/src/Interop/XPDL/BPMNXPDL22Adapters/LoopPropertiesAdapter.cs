/*
 * Copies loop settings between a BPMN activity and an XPDL activity in both directions. Persist
 * writes a new XPDL Loop whose LoopType mirrors the BPMN LoopType, with a LoopStandard or
 * LoopMultiInstance implementation when the matching BPMN loop details exist. Load reads such a
 * Loop back into the BPMN activity's LoopType and its StandardLoop or MultiInstanceLoop. Numbers
 * travel as strings in XPDL and are parsed back with int.TryParse, and the two private switch
 * helpers translate the multi-instance flow condition.
 */
using System;
using System.Collections.Generic;

using PrireNor.Commons;
using PrireNor.PM.BusinessEntities;
using BPMN20 = PrireNor.PM.BusinessEntities.BPMN20;

namespace PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters
{
    class LoopPropertiesAdapter
    {
        public void Persist(PrireNor.PM.BusinessEntities.BPMN20.Activity bpmnActivity, PrireNor.PM.BusinessEntities.XPDL22.Activity xpdlActivity)
        {
            // This always replaces any existing Loop, so an activity with no loop still ends up
            // with a Loop of type NONE.
            xpdlActivity.Loop = new BusinessEntities.XPDL22.Loop();
            if (bpmnActivity.LoopType == BPMN20.LoopType.Standard)
            {
                xpdlActivity.Loop.LoopType = PrireNor.PM.BusinessEntities.XPDL.LoopLoopType.STANDARD;
                // With LoopType Standard but no StandardLoop, the Loop keeps type STANDARD and
                // gets no Implementation.
                if (bpmnActivity.StandardLoop != null)
                {
                    BusinessEntities.XPDL22.LoopStandard loopStandard = new PrireNor.PM.BusinessEntities.XPDL22.LoopStandard();
                    // A LoopMaximum of 5 is written as "5" and parsed back to 5 by Load.
                    loopStandard.LoopMaximum = bpmnActivity.StandardLoop.LoopMaximum.ToString();
                    loopStandard.TestTime = bpmnActivity.StandardLoop.TestBefore ?
                        PrireNor.PM.BusinessEntities.XPDL.LoopStandardTestTime.BEFORE :
                        PrireNor.PM.BusinessEntities.XPDL.LoopStandardTestTime.AFTER;
                    // The counter is stored as text; Load parses it back and keeps the new
                    // object's value when parsing fails.
                    loopStandard.LoopCounter = Convert.ToString(bpmnActivity.StandardLoop.LoopCounter);
                    // Without a BPMN loop condition, LoopCondition stays unset, and Load then
                    // leaves the BPMN condition unset as well.
                    if (bpmnActivity.StandardLoop.LoopCondition != null)
                    {
                        loopStandard.LoopCondition = new PrireNor.PM.BusinessEntities.XPDL22.ExpressionType();
                        loopStandard.LoopCondition.Text = bpmnActivity.StandardLoop.LoopCondition.Text;
                    }
                    xpdlActivity.Loop.Implementation = loopStandard;
                }
            }
            else if (bpmnActivity.LoopType == BPMN20.LoopType.MultiInstance)
            {
                xpdlActivity.Loop.LoopType = PrireNor.PM.BusinessEntities.XPDL.LoopLoopType.MULTIINSTANCE;
                if (bpmnActivity.MultiInstanceLoop != null)
                {
                    BusinessEntities.XPDL22.LoopMultiInstance loopMultiInstance = new PrireNor.PM.BusinessEntities.XPDL22.LoopMultiInstance();
                    loopMultiInstance.LoopCounter = Convert.ToString(bpmnActivity.MultiInstanceLoop.LoopCounter);
                    // IsSequential true maps to SEQUENTIAL and false to PARALLEL; Load treats
                    // every value other than SEQUENTIAL as not sequential.
                    loopMultiInstance.MI_Ordering = bpmnActivity.MultiInstanceLoop.IsSequential ?
                        PrireNor.PM.BusinessEntities.XPDL.LoopMultiInstanceMI_Ordering.SEQUENTIAL :
                        PrireNor.PM.BusinessEntities.XPDL.LoopMultiInstanceMI_Ordering.PARALLEL;
                    if (bpmnActivity.MultiInstanceLoop.CompletionCondition != null)
                    {
                        loopMultiInstance.MI_Condition = new PrireNor.PM.BusinessEntities.XPDL22.ExpressionType();
                        loopMultiInstance.MI_Condition.Text = bpmnActivity.MultiInstanceLoop.CompletionCondition.Text;
                    }
                    loopMultiInstance.MI_FlowCondition = GetXpdlBehavior(bpmnActivity.MultiInstanceLoop.Behavior);

                    // A complex behavior definition is written only when the behavior is Complex;
                    // the collection is cast to List<ComplexBehaviorDefinition>, so it must be
                    // that concrete type.
                    if (bpmnActivity.MultiInstanceLoop.Behavior == BPMN20.MultiInstanceFlowCondition.Complex && bpmnActivity.MultiInstanceLoop.ComplexBehaviorDefinition != null)
                    {
                        // Only the first definition's condition is written, because the loop
                        // breaks after one pass; with two definitions the second is dropped. The
                        // first definition's Condition must be non-null.
                        foreach (var cond in (List<BPMN20.ComplexBehaviorDefinition>)bpmnActivity.MultiInstanceLoop.ComplexBehaviorDefinition)
                        {
                            loopMultiInstance.ComplexMI_FlowCondition = new PrireNor.PM.BusinessEntities.XPDL22.ExpressionType();
                            loopMultiInstance.ComplexMI_FlowCondition.Text = cond.Condition.Text;
                            break;
                        }
                    }

                    xpdlActivity.Loop.Implementation = loopMultiInstance;
                }
            }
            else
                xpdlActivity.Loop.LoopType = PrireNor.PM.BusinessEntities.XPDL.LoopLoopType.NONE;
        }

        public void Load(PrireNor.PM.BusinessEntities.XPDL22.Activity xpdlActivity, PrireNor.PM.BusinessEntities.BPMN20.Activity bpmnActivity)
        {
            // With no Loop present, the BPMN activity is left as it was, including its LoopType.
            if (xpdlActivity.Loop != null)
            {
                if (xpdlActivity.Loop.LoopType == PrireNor.PM.BusinessEntities.XPDL.LoopLoopType.STANDARD)
                {
                    bpmnActivity.LoopType = BPMN20.LoopType.Standard;
                    PrireNor.PM.BusinessEntities.XPDL22.LoopStandard loopStandard = xpdlActivity.Loop.Implementation as PrireNor.PM.BusinessEntities.XPDL22.LoopStandard;
                    if (loopStandard != null)
                    {
                        // A fresh characteristics object is built and assigned at the end,
                        // replacing any StandardLoop the activity already had.
                        BPMN20.StandardLoopCharacteristics stdCharacteristics = new BPMN20.StandardLoopCharacteristics();
                        int loopMaximum = 0;
                        // If LoopMaximum is missing or not an integer, such as "" or "abc",
                        // TryParse fails and the new object's own LoopMaximum is kept.
                        if (int.TryParse(loopStandard.LoopMaximum, out loopMaximum))
                            stdCharacteristics.LoopMaximum = loopMaximum;
                        // Any TestTime other than BEFORE, including AFTER, becomes TestBefore
                        // false.
                        stdCharacteristics.TestBefore = (loopStandard.TestTime == PrireNor.PM.BusinessEntities.XPDL.LoopStandardTestTime.BEFORE);
                        int loopCounter = 0;
                        if (int.TryParse(loopStandard.LoopCounter, out loopCounter))
                            stdCharacteristics.LoopCounter = loopCounter;
                        // Both the expression and its Text must be present for a condition to be
                        // copied.
                        if (loopStandard.LoopCondition != null && loopStandard.LoopCondition.Text != null)
                        {
                            stdCharacteristics.LoopCondition = new BPMN20.Expression();
                            stdCharacteristics.LoopCondition.Text = loopStandard.LoopCondition.Text;
                        }
                        bpmnActivity.StandardLoop = stdCharacteristics;
                    }
                }
                else if (xpdlActivity.Loop.LoopType == PrireNor.PM.BusinessEntities.XPDL.LoopLoopType.MULTIINSTANCE)
                {
                    bpmnActivity.LoopType = BPMN20.LoopType.MultiInstance;
                    // A MULTIINSTANCE type with a missing or mismatched Implementation still sets
                    // LoopType but leaves MultiInstanceLoop untouched; the STANDARD branch behaves
                    // the same way.
                    BusinessEntities.XPDL22.LoopMultiInstance multInstance = xpdlActivity.Loop.Implementation as BusinessEntities.XPDL22.LoopMultiInstance;
                    
                    if (multInstance != null)
                    {
                        BPMN20.MultiInstanceLoopCharacteristics multCharacteristics = new BPMN20.MultiInstanceLoopCharacteristics();
                        multCharacteristics.IsSequential = (multInstance.MI_Ordering == PrireNor.PM.BusinessEntities.XPDL.LoopMultiInstanceMI_Ordering.SEQUENTIAL);
                        int loopCounter = 0;
                        if (int.TryParse(multInstance.LoopCounter, out loopCounter))
                            multCharacteristics.LoopCounter = loopCounter;
                        if (multInstance.MI_Condition != null && multInstance.MI_Condition.Text != null)
                        {
                            multCharacteristics.CompletionCondition = new BPMN20.Expression();
                            multCharacteristics.CompletionCondition.Text = multInstance.MI_Condition.Text;
                        }
                        multCharacteristics.Behavior = GetBpmnBehavior(multInstance.MI_FlowCondition);
                        // The complex condition is read whatever the flow condition says, so it
                        // can load even when Behavior is not Complex; at most one definition is
                        // added, matching the single one Persist writes.
                        if (multInstance.ComplexMI_FlowCondition != null && multInstance.ComplexMI_FlowCondition.Text != null)
                        {
                            BPMN20.ComplexBehaviorDefinition cond = new BPMN20.ComplexBehaviorDefinition();
                            cond.Condition = new BPMN20.FormalExpression();
                            cond.Condition.Text = multInstance.ComplexMI_FlowCondition.Text;
                            multCharacteristics.ComplexBehaviorDefinition.Add(cond);
                        }
                        bpmnActivity.MultiInstanceLoop = multCharacteristics;
                    }
                }
                else
                    bpmnActivity.LoopType = BPMN20.LoopType.None;
            }
        }

        #region Helper methods

        /// <summary>
        /// Maps each BPMN flow condition to the XPDL value of the same meaning; any unlisted value
        /// falls back to ONE.
        /// </summary>
        private BusinessEntities.XPDL.LoopMultiInstanceMI_FlowCondition GetXpdlBehavior(BPMN20.MultiInstanceFlowCondition condition)
        {
            switch (condition)
            {
                case PrireNor.PM.BusinessEntities.BPMN20.MultiInstanceFlowCondition.One:
                    return PrireNor.PM.BusinessEntities.XPDL.LoopMultiInstanceMI_FlowCondition.ONE;
                case PrireNor.PM.BusinessEntities.BPMN20.MultiInstanceFlowCondition.Complex:
                    return PrireNor.PM.BusinessEntities.XPDL.LoopMultiInstanceMI_FlowCondition.COMPLEX;
                case PrireNor.PM.BusinessEntities.BPMN20.MultiInstanceFlowCondition.All:
                    return PrireNor.PM.BusinessEntities.XPDL.LoopMultiInstanceMI_FlowCondition.ALL;
                case PrireNor.PM.BusinessEntities.BPMN20.MultiInstanceFlowCondition.None:
                    return PrireNor.PM.BusinessEntities.XPDL.LoopMultiInstanceMI_FlowCondition.NONE;
                default:
                    return PrireNor.PM.BusinessEntities.XPDL.LoopMultiInstanceMI_FlowCondition.ONE;
            }
        }

        /// <summary>
        /// Inverse of GetXpdlBehavior; any unlisted XPDL value falls back to One.
        /// </summary>
        private PrireNor.PM.BusinessEntities.BPMN20.MultiInstanceFlowCondition GetBpmnBehavior(PrireNor.PM.BusinessEntities.XPDL.LoopMultiInstanceMI_FlowCondition xpdlCondition)
        {
            switch (xpdlCondition)
            {
                case PrireNor.PM.BusinessEntities.XPDL.LoopMultiInstanceMI_FlowCondition.ONE:
                    return PrireNor.PM.BusinessEntities.BPMN20.MultiInstanceFlowCondition.One;
                case PrireNor.PM.BusinessEntities.XPDL.LoopMultiInstanceMI_FlowCondition.COMPLEX:
                    return PrireNor.PM.BusinessEntities.BPMN20.MultiInstanceFlowCondition.Complex;
                case PrireNor.PM.BusinessEntities.XPDL.LoopMultiInstanceMI_FlowCondition.ALL:
                    return PrireNor.PM.BusinessEntities.BPMN20.MultiInstanceFlowCondition.All;
                case PrireNor.PM.BusinessEntities.XPDL.LoopMultiInstanceMI_FlowCondition.NONE:
                    return PrireNor.PM.BusinessEntities.BPMN20.MultiInstanceFlowCondition.None;
                default:
                    return PrireNor.PM.BusinessEntities.BPMN20.MultiInstanceFlowCondition.One;
            }
        }
        #endregion
    }
}
