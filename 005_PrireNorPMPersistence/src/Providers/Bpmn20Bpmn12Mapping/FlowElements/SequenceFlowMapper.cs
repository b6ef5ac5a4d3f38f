/*
 * Maps sequence flows between the BPMN 1.2 and BPMN 2.0 entity models in two phases. ToBpmn12 and
 * ToBpmn20 copy scalar fields and record each endpoint only as a string id: in the References
 * dictionary for 1.2, and in SourceRef and TargetRef for 2.0. The Associate methods then scan the
 * full element list to turn those ids into object links. They must therefore run after every
 * element has been converted and added to that list.
 */
using System;
using System.Collections.Generic;
using PrireNor.PM.BusinessEntities.BPMN;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.CommonElements;
using PrireNor.PM.BusinessEntities.Common;
using BPMN = PrireNor.PM.BusinessEntities.BPMN;
using BPMN20 = PrireNor.PM.BusinessEntities.BPMN20;

namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.FlowElements
{
    internal class SequenceFlowMapper : IConcreteFlowElementMapper
    {
        /// <summary>
        /// Keys into the 1.2 flow's References dictionary, written by ToBpmn12 and read back by
        /// AssociateBpmn12Elements.
        /// </summary>
        private const string SequenceFlowSource = "SequenceFlowSource";
        private const string SequenceFlowTarget = "SequenceFlowTarget";
        readonly IExpressionMapper _expressionMapper;

        public SequenceFlowMapper(IExpressionMapper expressionMapper)
        {
            this._expressionMapper = expressionMapper;
        }

        public void AssociateBpmn12Elements(List<GraphicalElement> allElements)
        {
            var sequenceFlows = allElements.FindAll(sequenceFlow => sequenceFlow.ElementType == BPMN.ElementType.SequenceFlow);
            // The foreach performs an explicit cast, so an element reporting SequenceFlow but not
            // of that class throws InvalidCastException.
            foreach (PrireNor.PM.BusinessEntities.BPMN.SequenceFlow sequenceFlow in sequenceFlows)
            {
                // Matching compares Id.ToString() with the stored string, so ids must format the
                // same way as when ToBpmn12 stored them. An unmatched id leaves the existing
                // reference untouched.
                var sourceElement = allElements.Find(flowElement => flowElement.Id.ToString() == sequenceFlow.References[SequenceFlowSource]);
                if (sourceElement != null)
                    sequenceFlow.SourceRef = sourceElement;

                var targetElement = allElements.Find(flowElement => flowElement.Id.ToString() == sequenceFlow.References[SequenceFlowTarget]);
                if (targetElement != null)
                    sequenceFlow.TargetRef = targetElement;
            }
        }

        public PrireNor.PM.BusinessEntities.BPMN.GraphicalElement ToBpmn12(PrireNor.PM.BusinessEntities.BPMN20.FlowElement bpmn20FlowElement)
        {
            var bpmn20SequenceFlow = bpmn20FlowElement as PrireNor.PM.BusinessEntities.BPMN20.SequenceFlow;
            // Throws for null and for any flow element that is not a sequence flow.
            if (bpmn20SequenceFlow == null)
                throw new ArgumentException("The parameter must be a valid sequence flow");

            var bpmn12SequenceFlow
                = new PrireNor.PM.BusinessEntities.BPMN.SequenceFlow();
            bpmn12SequenceFlow.Id = bpmn20SequenceFlow.Id;
            if(bpmn20SequenceFlow.ConditionExpression != null)
                bpmn12SequenceFlow.ConditionExpression
                    = (PrireNor.PM.BusinessEntities.BPMN.Expression)
                    this._expressionMapper.ToBpmn12(bpmn20SequenceFlow.ConditionExpression);
            // Direct enum cast relies on the two ConditionType enums sharing numeric values,
            // unlike ToBpmn20, which maps by name and falls back to None.
            bpmn12SequenceFlow.ConditionType = (PrireNor.PM.BusinessEntities.BPMN.ConditionType)bpmn20SequenceFlow.ConditionType;
            bpmn12SequenceFlow.SourcePort = bpmn20SequenceFlow.SourcePort;
            bpmn12SequenceFlow.TargetPort = bpmn20SequenceFlow.TargetPort;
            bpmn12SequenceFlow.Points.AddRange(bpmn20SequenceFlow.Points);
            // Only the endpoint id is kept here; AssociateBpmn12Elements later resolves it into
            // SourceRef and TargetRef.
            if (bpmn20SequenceFlow.Source != null)
                bpmn12SequenceFlow.References[SequenceFlowSource]
                    = bpmn20SequenceFlow.Source.Id.ToString();
            if (bpmn20SequenceFlow.Target != null)
                bpmn12SequenceFlow.References[SequenceFlowTarget] = 
                    bpmn20SequenceFlow.Target.Id.ToString();

            return bpmn12SequenceFlow;
        }

        public PrireNor.PM.BusinessEntities.BPMN20.FlowElement ToBpmn20(PrireNor.PM.BusinessEntities.BPMN.GraphicalElement bpmn12GraphicalElement)
        {
            PrireNor.PM.BusinessEntities.BPMN.SequenceFlow bpmn12SequenceFlow =
                bpmn12GraphicalElement as PrireNor.PM.BusinessEntities.BPMN.SequenceFlow;
            if (bpmn12SequenceFlow == null)
                throw new ArgumentException("The parameter must be a valid sequence flow");
            
            var bpmn20SequenceFlow = new PrireNor.PM.BusinessEntities.BPMN20.SequenceFlow();
            bpmn20SequenceFlow.Id = bpmn12SequenceFlow.Id;
            if(bpmn12SequenceFlow.ConditionExpression != null)
                bpmn20SequenceFlow.ConditionExpression = this._expressionMapper.ToBpmn20(
                    bpmn12SequenceFlow.ConditionExpression);
            // Unknown 1.2 values fall through to None rather than failing.
            switch (bpmn12SequenceFlow.ConditionType)
            {
                case BPMN.ConditionType.Expression:
                    bpmn20SequenceFlow.ConditionType = BPMN20.ConditionType.Expression;
                    break;
                case BPMN.ConditionType.Default:
                    bpmn20SequenceFlow.ConditionType = BPMN20.ConditionType.Default;
                    break;
                case BPMN.ConditionType.None:
                default:
                    bpmn20SequenceFlow.ConditionType = BPMN20.ConditionType.None;
                    break;
            }
            
            // The 1.2 object link becomes a string id, which AssociateBpmn20Elements resolves into
            // Source and Target.
            if(bpmn12SequenceFlow.SourceRef != null)
                bpmn20SequenceFlow.SourceRef = bpmn12SequenceFlow.SourceRef.Id.ToString();
            if(bpmn12SequenceFlow.TargetRef != null)
                bpmn20SequenceFlow.TargetRef = bpmn12SequenceFlow.TargetRef.Id.ToString();
            bpmn20SequenceFlow.SourcePort = bpmn12SequenceFlow.SourcePort;
            bpmn20SequenceFlow.TargetPort = bpmn12SequenceFlow.TargetPort;
            bpmn20SequenceFlow.Points.AddRange(bpmn12SequenceFlow.Points);
            
            return bpmn20SequenceFlow;
        }


        /// <summary>
        /// Links each 2.0 sequence flow to its endpoints and registers it on their outgoing and
        /// incoming lists. Ids are compared as strings, and each lookup scans the whole list, so
        /// cost grows with flows times elements.
        /// </summary>
        public void AssociateBpmn20Elements(List<PrireNor.PM.BusinessEntities.BPMN20.GraphicalElementBase> allElements, PrireNor.PM.BusinessEntities.Common.ElementCollection<PrireNor.PM.BusinessEntities.BPMN20.Resource> resources)
        {
            var sequenceFlows = allElements.FindAll(sequenceFlow => sequenceFlow.ElementType 
                == BPMN20.ElementType.SequenceFlow);
            foreach (PrireNor.PM.BusinessEntities.BPMN20.SequenceFlow sequenceFlow in sequenceFlows)
            {
                var sourceElement = allElements.Find(flowElement => flowElement.Id.ToString() == sequenceFlow.SourceRef);
                if (sourceElement != null)
                {
                    // A matched endpoint that is not a FlowNode throws InvalidCastException here,
                    // before Source is set.
                    var sourceFlowElement = (BPMN20.FlowNode)sourceElement;
                    sourceFlowElement.OutgoingSequenceFlows.Add(sequenceFlow);
                    sequenceFlow.Source = sourceElement;
                }

                var targetElement = allElements.Find(flowElement => flowElement.Id.ToString() == sequenceFlow.TargetRef);
                if (targetElement != null)
                {
                    var targetFlowElement = (BPMN20.FlowNode)targetElement;
                    targetFlowElement.IncomingSequenceFlows.Add(sequenceFlow);
                    sequenceFlow.Target = targetElement;
                }
            }
        }
    }
}
