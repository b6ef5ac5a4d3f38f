/*
 * Maps complex gateways between BPMN 2.0 and BPMN 1.2 and carries only the gateway's condition.
 * The BPMN 2.0 ActivationCondition corresponds to the BPMN 1.2 IncomingCondition and is converted
 * through the injected expression mapper. Both association hooks do nothing for this gateway kind.
 */
using System;
using System.Collections.Generic;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.BPMN;
using PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.CommonElements;

namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.FlowElements.FlowNodes.Gateways
{
    /// <summary>
    /// Mapper for complex gateways
    /// </summary>
    internal class ComplexGatewayMapper : IConcreteGatewayMapper
    {

        private IExpressionMapper _expressionMapper;

        public ComplexGatewayMapper(
            IExpressionMapper expressionMapper)
        {
            _expressionMapper = expressionMapper;
        }

        #region IConcreteGatewayMapper Members

        public void AssociateBpmn12Elements(List<GraphicalElement> allElements)
        {
        }

        /// <summary>
        /// Throws ArgumentException for null or for any gateway whose GatewayType is not Complex,
        /// and these checks run before the cast. A missing ActivationCondition leaves
        /// IncomingCondition unset.
        /// </summary>
        public PrireNor.PM.BusinessEntities.BPMN.Gateway ToBpmn12(PrireNor.PM.BusinessEntities.BPMN20.Gateway bpmn20Gateway)
        {
            if (bpmn20Gateway == null)
                throw new ArgumentException("The parameter must be a valid Gateway");

            if (bpmn20Gateway.GatewayType != BusinessEntities.BPMN20.GatewayType.Complex)
                throw new ArgumentException("The parameter must be a valid Complex Gateway");

            var complexGateway = (BusinessEntities.BPMN20.ComplexGateway)bpmn20Gateway;

            var returnValue = new BusinessEntities.BPMN.ComplexGateway();
            if (complexGateway.ActivationCondition != null)
                returnValue.IncomingCondition = this._expressionMapper.ToBpmn12(complexGateway.ActivationCondition);

            return returnValue;
        }

        /// <summary>
        /// Makes the same checks in the other direction. The condition goes through ToBpmn20, so it
        /// becomes a FormalExpression only when it has an expression language.
        /// </summary>
        public PrireNor.PM.BusinessEntities.BPMN20.Gateway ToBpmn20(PrireNor.PM.BusinessEntities.BPMN.Gateway bpmn12Gateway)
        {
            if (bpmn12Gateway == null)
                throw new ArgumentException("The parameter must be a valid Gateway");

            if (bpmn12Gateway.GatewayType != BusinessEntities.BPMN.GatewayType.Complex)
                throw new ArgumentException("The parameter must be a valid Complex Gateway");

            var complexGateway = (BusinessEntities.BPMN.ComplexGateway)bpmn12Gateway;

            var returnValue = new BusinessEntities.BPMN20.ComplexGateway();
            if (complexGateway.IncomingCondition != null)
                returnValue.ActivationCondition = this._expressionMapper.ToBpmn20(complexGateway.IncomingCondition);

            return returnValue;
        }

        public void AssociateBpmn20Elements(List<GraphicalElementBase> allElements)
        {
        }

        #endregion
    }
}
