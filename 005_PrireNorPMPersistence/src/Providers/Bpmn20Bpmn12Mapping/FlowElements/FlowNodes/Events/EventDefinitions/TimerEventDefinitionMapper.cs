/*
 * Converts timer event definitions between BPMN 2.0 and BPMN 1.2 in both directions. Id and the BA
 * cost, duration and schedule values are copied across, and expression conversion is handed to the
 * injected expression mapper. The 2.0 side holds one expression plus a kind (cycle or date), while
 * the 1.2 side has separate TimeCycle and TimeDate slots. Each direction therefore maps between
 * that kind and the matching slot.
 */
using System;
using PrireNor.PM.BusinessEntities.BPMN;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.CommonElements;
using Expression = PrireNor.PM.BusinessEntities.BPMN20.Expression;

namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.FlowElements.FlowNodes.Events.EventDefinitions
{
    internal class TimerEventDefinitionMapper : IConcreteEventDefinitionMapper
    {
        /// <summary>
        /// Converts the timer expression itself between the two models' expression types.
        /// </summary>
        private readonly IExpressionMapper _expressionMapper;

        public TimerEventDefinitionMapper(IExpressionMapper expressionMapper)
        {
            _expressionMapper = expressionMapper;
        }

        #region IConcreteEventDefinitionMapper Members

        public EventDetail ToBpmn12(EventDefinition bpmn20EventDefinition)
        {
            // A null argument also yields null from the cast, so it is rejected with the same
            // ArgumentException as a wrong subtype.
            var bpmn20TimerEventDef = bpmn20EventDefinition as TimerEventDefinition;

            if (bpmn20TimerEventDef == null)
            {
                throw new ArgumentException("Invalid Event Definition type. TimerEventDefinition is expected.");
            }

            var timerEventDetail = new TimerEventDetail
                                           {
                                               Id = bpmn20TimerEventDef.Id,
                                               BACost = bpmn20TimerEventDef.BACost,
                                               BADuration = bpmn20TimerEventDef.BADuration,
                                               BASchedule = bpmn20TimerEventDef.BASchedule
                                           };

            // The kind decides which single 1.2 slot is filled, and the other slot stays unset. A
            // kind not listed in the switch leaves both slots unset.
            switch (bpmn20TimerEventDef.TimerDefinitionType)
            {
                case TimerDefinitionType.TimeCycle:
                    if (bpmn20TimerEventDef.TimerDefinition != null)
                    {
                        timerEventDetail.TimeCycle =
                            _expressionMapper.ToBpmn12TimeDateExpression(bpmn20TimerEventDef.TimerDefinition);
                    }
                    else
                    {
                        // A missing 2.0 expression still gives the slot an empty
                        // TimeDateExpression instead of leaving it null.
                        timerEventDetail.TimeCycle = new TimeDateExpression();
                    }
                    break;

                case TimerDefinitionType.TimeDate:
                    if (bpmn20TimerEventDef.TimerDefinition != null)
                    {
                        timerEventDetail.TimeDate =
                            _expressionMapper.ToBpmn12TimeDateExpression(bpmn20TimerEventDef.TimerDefinition);
                    }
                    else
                    {
                        timerEventDetail.TimeDate = new TimeDateExpression();
                    }
                    break;
            }

            return timerEventDetail;
        }

        public EventDefinition ToBpmn20(EventDetail bpmn12EventDetail)
        {
            // As in ToBpmn12, null and non-timer details are both rejected with ArgumentException.
            var bpmn12TimerEventDetail = bpmn12EventDetail as TimerEventDetail;
            if (bpmn12TimerEventDetail == null)
            {
                throw new ArgumentException("Invalid Event Detail type. TimerEventDetail is expected.");
            }

            var timerEventDef = new TimerEventDefinition
                                    {
                                        //Mapped properties
                                        Id = bpmn12TimerEventDetail.Id,
                                        BACost = bpmn12TimerEventDetail.BACost,
                                        BADuration = bpmn12TimerEventDetail.BADuration,
                                        BASchedule = bpmn12TimerEventDetail.BASchedule,
                                    };

            // TimeCycle wins: when both slots have a body, only the cycle is mapped. A slot with a
            // null ExpressionBody is treated as absent. When neither slot has a body,
            // TimerDefinitionType and TimerDefinition keep their defaults.
            if (bpmn12TimerEventDetail.TimeCycle != null && bpmn12TimerEventDetail.TimeCycle.ExpressionBody != null)
            {
                timerEventDef.TimerDefinitionType = TimerDefinitionType.TimeCycle;
                timerEventDef.TimerDefinition = _expressionMapper.ToBpmn20(bpmn12TimerEventDetail.TimeCycle);
            }
            else if (bpmn12TimerEventDetail.TimeDate != null && bpmn12TimerEventDetail.TimeDate.ExpressionBody != null)
            {
                timerEventDef.TimerDefinitionType = TimerDefinitionType.TimeDate;
                timerEventDef.TimerDefinition = _expressionMapper.ToBpmn20(bpmn12TimerEventDetail.TimeDate);
            }

            return timerEventDef;
        }

        #endregion
    }
}
