/*
 * Maps gateways between the two models. BPMN 1.2 treats data-based and event-based gateways as two
 * kinds of exclusive gateway, while BPMN 2.0 has separate ExclusiveGateway and EventBasedGateway
 * classes. ToBpmn12 chooses the branch from the BPMN 2.0 GatewayType, and ToBpmn20 chooses it from
 * the BPMN 1.2 ExclusiveType. Each branch copies only the marker flag and the default flow, or
 * only the Instantiate flag. Both association methods are empty.
 */
#region Using

using System;
using System.Collections.Generic;
using PrireNor.PM.BusinessEntities.BPMN;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.CommonElements;
using ExclusiveGateway=PrireNor.PM.BusinessEntities.BPMN20.ExclusiveGateway;
using Gateway=PrireNor.PM.BusinessEntities.BPMN.Gateway;

#endregion

namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.FlowElements.FlowNodes.Gateways
{
    internal class ExclusiveGatewayMapper : IConcreteGatewayMapper
    {
        #region Attributes

        private IExpressionMapper _expressionMapper;

        #endregion

        #region Constructor

        public ExclusiveGatewayMapper(IExpressionMapper expressionMapper)
        {
            _expressionMapper = expressionMapper;
        }

        #endregion

        public void AssociateBpmn12Elements(List<GraphicalElement> allElements)
        {
        }


        /// <summary>
        /// Only GatewayType.Exclusive takes the data-based branch, and every other value falls to
        /// the event-based branch. That branch's cast throws InvalidCastException unless the object
        /// is a BPMN 2.0 EventBasedGateway.
        /// </summary>
        public Gateway ToBpmn12(BusinessEntities.BPMN20.Gateway bpmn20Gateway)
        {
            if (bpmn20Gateway == null)
            {
                throw new ArgumentException("The parameter must be a valid Gateway");
            }

            Gateway retValue;

            if (bpmn20Gateway.GatewayType == BusinessEntities.BPMN20.GatewayType.Exclusive)
            {
                retValue = ExclusiveGatewayToBpmn12(bpmn20Gateway);
            }
            else
            {
                retValue = EventBasedGatewayToBpmn12(bpmn20Gateway);
            }

            return retValue;
        }


        internal DataBasedGateway ExclusiveGatewayToBpmn12(BusinessEntities.BPMN20.Gateway bpmn20Gateway)
        {
            // The cast throws InvalidCastException if a gateway marked Exclusive is not a BPMN 2.0
            // ExclusiveGateway.
            var value = (ExclusiveGateway)bpmn20Gateway;

            var retValue = new DataBasedGateway
                               {
                                   MarkerVisible = value.MarkerVisible
                               };

            // The BPMN 2.0 default flow is a string identifier, and it is stored under the
            // "OutgoingSequenceFlowRef" key of the new gate's References rather than as an object.
            // With no default, or an empty one, DefaultGate stays null.
            if (!string.IsNullOrEmpty(value.Default))
            {
                retValue.DefaultGate = new Gate();
                retValue.DefaultGate.References["OutgoingSequenceFlowRef"] = value.Default;
            }
            return retValue;
        }

        internal BusinessEntities.BPMN.EventBasedGateway EventBasedGatewayToBpmn12(BusinessEntities.BPMN20.Gateway bpmn20Gateway)
        {
            var value = (BusinessEntities.BPMN20.EventBasedGateway) bpmn20Gateway;

            var result = new BusinessEntities.BPMN.EventBasedGateway
                             {
                                 Instantiate = value.Instantiate
                             };

            return result;
        }


        /// <summary>
        /// Any BPMN 1.2 gateway whose GatewayType is not Exclusive is rejected. Exclusive ones
        /// split on ExclusiveType: DataBased becomes an ExclusiveGateway and every other value
        /// becomes an EventBasedGateway.
        /// </summary>
        public BusinessEntities.BPMN20.Gateway ToBpmn20(Gateway bpmn12Gateway)
        {
            if (bpmn12Gateway == null)
            {
                throw new ArgumentException("The parameter must be a valid Gateway");
            }

            if (bpmn12Gateway.GatewayType != BusinessEntities.BPMN.GatewayType.Exclusive)
            {
                throw new ArgumentException("The parameter must be a valid Exclusive Gateway");
            }

            var bpmn12ExclusiveGateway = (BusinessEntities.BPMN.ExclusiveGateway)bpmn12Gateway;

            if (bpmn12ExclusiveGateway.ExclusiveType == ExclusiveType.DataBased)
            {
                return DataBasedGatewayToBpmn20(bpmn12ExclusiveGateway);
            }
            
            return EventBasedGatewayToBpmn20(bpmn12ExclusiveGateway);
        }

        internal ExclusiveGateway DataBasedGatewayToBpmn20(BusinessEntities.BPMN.ExclusiveGateway bpmn12ExclusiveGateway)
        {
            // The cast throws InvalidCastException when an exclusive gateway marked DataBased is
            // not a DataBasedGateway object.
            var dataBasedExclusiveGateway =
                (BusinessEntities.BPMN.DataBasedGateway)bpmn12ExclusiveGateway;

            var retValue = new ExclusiveGateway
                               {
                                   MarkerVisible = dataBasedExclusiveGateway.MarkerVisible
                               };

            // The default is carried only when both the gate and its OutgoingSequenceFlowRef
            // object are set, and the Id of that flow becomes the Default string through ToString.
            // This side reads the OutgoingSequenceFlowRef property, not the References entry that
            // ExclusiveGatewayToBpmn12 writes.
            if (dataBasedExclusiveGateway.DefaultGate != null &&
                dataBasedExclusiveGateway.DefaultGate.OutgoingSequenceFlowRef != null)
            {
                retValue.Default = dataBasedExclusiveGateway.DefaultGate.OutgoingSequenceFlowRef.Id.ToString();
            }
            return retValue;
        }

        internal BusinessEntities.BPMN20.EventBasedGateway EventBasedGatewayToBpmn20(BusinessEntities.BPMN.ExclusiveGateway bpmn12ExclusiveGateway)
        {
            // The cast throws InvalidCastException when the exclusive gateway is not a BPMN 1.2
            // EventBasedGateway.
            var dataBasedExclusiveGateway =
                (BusinessEntities.BPMN.EventBasedGateway)bpmn12ExclusiveGateway;

            var result = new BusinessEntities.BPMN20.EventBasedGateway
                             {
                                 Instantiate = dataBasedExclusiveGateway.Instantiate
                             };

            return result;
        }


        public void AssociateBpmn20Elements(List<GraphicalElementBase> allElements)
        {
        }
    }
}
