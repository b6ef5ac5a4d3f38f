/*
 * Maps conditional event definitions between BPMN 2.0 ConditionalEventDefinition and BPMN 1.2
 * ConditionalEventDetail, keeping the id and handing the condition expression to the injected
 * IExpressionMapper. In BPMN 1.2 the expression is held inside a Condition object reached through
 * ConditionRef, so ToBpmn12 creates that wrapper and ToBpmn20 unwraps it. A missing condition is
 * left unset instead of causing an error, while a wrong input type raises ArgumentException.
 */
using System;
using PrireNor.PM.BusinessEntities.BPMN;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.CommonElements;

namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.FlowElements.FlowNodes.Events.EventDefinitions
{
    internal class ConditionEventDefinitionMapper : IConcreteEventDefinitionMapper
    {
        private readonly IExpressionMapper _expressionMapper;

        public ConditionEventDefinitionMapper(IExpressionMapper expressionMapper)
        {
            _expressionMapper = expressionMapper;
        }

        public EventDetail ToBpmn12(EventDefinition bpmn20EventDefinition)
        {
            // The `as` cast returns null both for a null argument and for another definition type,
            // so both cases raise the same ArgumentException.
            var bpmn20ConditionalEventDefinition = bpmn20EventDefinition as ConditionalEventDefinition;

            if (bpmn20ConditionalEventDefinition == null)
            {
                throw new ArgumentException("Invalid Event Definition type. ConditionalEventDefinition is expected.");
            }

            var bpmn12ConditionalEventDetail = new ConditionalEventDetail();
            bpmn12ConditionalEventDetail.Id = bpmn20ConditionalEventDefinition.Id;            

            // The Condition wrapper is created only when a condition exists; otherwise
            // ConditionRef keeps its default value.
            if (bpmn20ConditionalEventDefinition.Condition != null)
            {
                bpmn12ConditionalEventDetail.ConditionRef = new Condition();
                bpmn12ConditionalEventDetail.ConditionRef.ConditionExpression =
                    _expressionMapper.ToBpmn12(bpmn20ConditionalEventDefinition.Condition);
            }

            return bpmn12ConditionalEventDetail;
        }

        public EventDefinition ToBpmn20(EventDetail bpmn12EventDetail)
        {
            var bpmn12ConditionalEventDetail = bpmn12EventDetail as ConditionalEventDetail;

            if (bpmn12ConditionalEventDetail == null)
            {
                throw new ArgumentException("Invalid Event Detail type. ConditionalEventDetail is expected.");
            }

            var bpmn20ConditionalEventDefinition = new ConditionalEventDefinition();
            bpmn20ConditionalEventDefinition.Id = bpmn12ConditionalEventDetail.Id;
            
            // Both ConditionRef and its expression must be present. If either is missing, the BPMN
            // 2.0 Condition stays unset.
            if (bpmn12ConditionalEventDetail.ConditionRef != null && bpmn12ConditionalEventDetail.ConditionRef.ConditionExpression != null)
            {
                bpmn20ConditionalEventDefinition.Condition =
                    _expressionMapper.ToBpmn20(bpmn12ConditionalEventDetail.ConditionRef.ConditionExpression);
            }

            return bpmn20ConditionalEventDefinition;
        }
    }
}
