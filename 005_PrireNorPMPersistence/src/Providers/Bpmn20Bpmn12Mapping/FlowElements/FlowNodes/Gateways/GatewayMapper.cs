/*
 * Maps gateways between BPMN 1.2 and BPMN 2.0 through concrete mappers that the factory picks by
 * gateway type, and fixes sequence-flow links once loading is done. Going to BPMN 1.2, each
 * outgoing sequence flow becomes a Gate holding only the flow's Id under
 * "OutgoingSequenceFlowRef". AssociateBpmn12Elements later replaces those Ids with the actual
 * SequenceFlow objects. For BPMN 2.0, AssociateBpmn20Elements resolves each gateway's Default Id
 * to a sequence flow and marks that flow as the default. Both association passes need every
 * element converted first.
 */
using System;
using System.Collections.Generic;
using PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.FlowElements;
using PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.CommonElements;
using BPMN_1_2_Entities = PrireNor.PM.BusinessEntities.BPMN;
using BPMN_2_0_Entities = PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Common;

namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.FlowElements.FlowNodes.Gateways
{
    internal class GatewayMapper : IConcreteFlowNodeMapper
    {
        private readonly IExpressionMapper _expressionMapper;
        private IConcreteGatewayMapperFactory _gatewayMapperFactory;

        public GatewayMapper(IExpressionMapper expressionMapper, IConcreteGatewayMapperFactory gatewayMapperFactory)
        {
            _expressionMapper = expressionMapper;
            _gatewayMapperFactory = gatewayMapperFactory;
        }

        public void AssociateBpmn12Elements(List<BPMN_1_2_Entities.GraphicalElement> allElements)
        {
            // Link elements are collected together with gateways, and the cast in the loop below
            // requires them to be Gateway objects.
            var gateways = allElements.FindAll(graphicalElement => graphicalElement.ElementType == BPMN_1_2_Entities.ElementType.Gateway || graphicalElement.ElementType == BPMN_1_2_Entities.ElementType.Link);

            var allSequenceFlows = allElements.FindAll(graphicalElement => graphicalElement.ElementType == BPMN_1_2_Entities.ElementType.SequenceFlow);

            foreach (BPMN_1_2_Entities.Gateway gateway in gateways)
            {
                BPMN_1_2_Entities.Gate defaultGate = null;
                // Only data-based and inclusive gateways carry a default gate; every other type
                // leaves defaultGate null.
                if (gateway.GatewayType == BPMN_1_2_Entities.GatewayType.Data)
                {
                    defaultGate = ((BPMN_1_2_Entities.DataBasedGateway)gateway).DefaultGate;
                }
                else if (gateway.GatewayType == BPMN_1_2_Entities.GatewayType.Inclusive)
                {
                    defaultGate = ((BPMN_1_2_Entities.InclusiveGateway)gateway).DefaultGate;
                }

                if (defaultGate != null)
                {
                    // Looks up the sequence flow whose Id matches the stored reference string. If
                    // none matches, the as cast yields null and the reference becomes null.
                    defaultGate.OutgoingSequenceFlowRef = allSequenceFlows.Find(sequenceFlow => sequenceFlow.Id.ToString().CompareTo(defaultGate.References["OutgoingSequenceFlowRef"]) == 0)
                        as BPMN_1_2_Entities.SequenceFlow;
                }

                foreach (var gate in gateway.Gates)
                {
                    // Every gate gets the same lookup, including gates created by ToBpmn12.
                    gate.OutgoingSequenceFlowRef =
                        allSequenceFlows.Find(
                            sequenceFlow => sequenceFlow.Id.ToString().CompareTo(gate.References["OutgoingSequenceFlowRef"]) == 0)
                        as BPMN_1_2_Entities.SequenceFlow;
                }
            }
        }

        /// <summary>
        /// Throws ArgumentException unless the node is a BPMN 2.0 Gateway. As an example, a gateway
        /// with outgoing flows "f1" and "f2" gets two Gates that reference those Ids. If the
        /// concrete mapper returns null, no gates are added and null is returned.
        /// </summary>
        public BPMN_1_2_Entities.FlowObject ToBpmn12(BPMN_2_0_Entities.FlowNode bpmn20FlowNode)
        {
            var bpmn20Gateway = bpmn20FlowNode as BPMN_2_0_Entities.Gateway;

            if (bpmn20Gateway == null)
            {
                throw new ArgumentException("The parameter must be a valid BPMN 2.0 gateway");
            }

            var mapper = _gatewayMapperFactory.GetMapperFromBpmn20(bpmn20Gateway.GatewayType);

            var bpmn12Gateway = mapper.ToBpmn12(bpmn20Gateway);

            if (bpmn12Gateway != null)
            {
                foreach (BPMN_2_0_Entities.SequenceFlow outgoingSequenceflow in bpmn20Gateway.OutgoingSequenceFlows)
                {
                    var gate = new BPMN_1_2_Entities.Gate();
                    gate.References["OutgoingSequenceFlowRef"] = outgoingSequenceflow.Id.ToString();

                    bpmn12Gateway.Gates.Add(gate);
                }
            }

            return bpmn12Gateway;
        }

        /// <summary>
        /// Throws ArgumentException unless the object is a BPMN 1.2 Gateway, then dispatches on its
        /// GatewayType.
        /// </summary>
        public BPMN_2_0_Entities.FlowNode ToBpmn20(BPMN_1_2_Entities.FlowObject bpmn12FlowObject)
        {
            var bpmn12Gateway = bpmn12FlowObject as BPMN_1_2_Entities.Gateway;

            if (bpmn12Gateway == null)
            {
                throw new ArgumentException("The parameter must be a valid BPMN 1.2 gateway");
            }

            var mapper = _gatewayMapperFactory.GetMapperFromBpmn12(bpmn12Gateway.GatewayType);

            return mapper.ToBpmn20(bpmn12Gateway);
        }


        public void AssociateBpmn20Elements(List<BPMN_2_0_Entities.GraphicalElementBase> allElements, ElementCollection<BPMN_2_0_Entities.Resource> resources)
        {
            // Only gateways that implement the default-flow interface are processed; with none of
            // them, the sequence flow scan is skipped.
            var gateways = allElements.FindAll(flowElement => flowElement is BPMN_2_0_Entities.IGatewayWithDefaultSequenceFlow);

            if (gateways.Count > 0)
            {
                var allSequenceFlows = allElements.FindAll(flowElement => flowElement is BPMN_2_0_Entities.SequenceFlow);

                foreach (BPMN_2_0_Entities.IGatewayWithDefaultSequenceFlow gateway in gateways)
                {
                    // Matches the gateway's Default string against sequence flow Ids. When nothing
                    // matches, the gateway and the flows stay untouched.
                    var defaultSequenceFlow =
                        allSequenceFlows.Find(flowElement => string.Compare(flowElement.Id.ToString(), gateway.Default) == 0)
                        as BPMN_2_0_Entities.SequenceFlow;

                    if (defaultSequenceFlow != null)
                    {
                        gateway.DefaultSequenceFlow = defaultSequenceFlow;
                        // The matched flow is marked as the default path through its condition
                        // type.
                        defaultSequenceFlow.ConditionType = BPMN_2_0_Entities.ConditionType.Default;
                    }
                }
            }
        }
    }
}
