/*
 * Converts parallel gateways between BPMN 2.0 and BPMN 1.2. Each direction checks the input's
 * GatewayType value and returns a new parallel gateway of the other model, copying nothing. Both
 * association hooks do nothing.
 */
using System;
using System.Collections.Generic;
using PrireNor.PM.BusinessEntities.BPMN;
using PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.CommonElements;
using PrireNor.PM.BusinessEntities.BPMN20;

namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.FlowElements.FlowNodes.Gateways
{
    /// <summary>
    /// Converts an ParallelGateway into Bpmn12 Gateway
    /// </summary>
    internal class ParallelGatewayMapper : IConcreteGatewayMapper
    {
        #region Fields

        /// <summary>
        /// Stores an IExpressionMapper instance.
        /// </summary>
        private IExpressionMapper _expressionMapper;

        #endregion Fields

        #region Constructors

        public ParallelGatewayMapper(IExpressionMapper expressionMapper)
        {
            this._expressionMapper = expressionMapper;
        }

        #endregion Constructors

        #region IConcreteGatewayMapper Members

        /// <summary>
        /// No-op: nothing is linked for parallel gateways in this association pass.
        /// </summary>
        public void AssociateBpmn12Elements(List<GraphicalElement> allElements)
        {
        }

        /// <summary>
        /// Null throws ArgumentException rather than ArgumentNullException.
        /// </summary>
        public PrireNor.PM.BusinessEntities.BPMN.Gateway ToBpmn12(BusinessEntities.BPMN20.Gateway bpmn20Gateway)
        {
            if (bpmn20Gateway == null)
            {
                throw new ArgumentException("The parameter must be a valid Gateway");
            }

            // The check uses the GatewayType property, not the runtime class, so any gateway
            // reporting Parallel is accepted.
            if (bpmn20Gateway.GatewayType != PrireNor.PM.BusinessEntities.BPMN20.GatewayType.Parallel)
            {
                throw new ArgumentException("The parameter must be a valid Parallel Gateway");
            }

            // A new gateway that carries no data from the input.
            var bpmn12Gateway = new PrireNor.PM.BusinessEntities.BPMN.ParallelGateway();

            return bpmn12Gateway;
        }

        public BusinessEntities.BPMN20.Gateway ToBpmn20(PrireNor.PM.BusinessEntities.BPMN.Gateway bpmn12Gateway)
        {
            if (bpmn12Gateway == null)
            {
                throw new ArgumentException("The parameter must be a valid Gateway");
            }

            // The BPMN 1.2 input must likewise report GatewayType Parallel, or ArgumentException
            // is thrown.
            if (bpmn12Gateway.GatewayType != PrireNor.PM.BusinessEntities.BPMN.GatewayType.Parallel)
            {
                throw new ArgumentException("The parameter must be a valid Parallel Gateway");
            }

            var bpmn20Gateway = new BusinessEntities.BPMN20.ParallelGateway();

            return bpmn20Gateway;
        }

        /// <summary>
        /// No-op, like the BPMN 1.2 association pass.
        /// </summary>
        public void AssociateBpmn20Elements(List<GraphicalElementBase> allElements)
        {
        }

        #endregion IConcreteGatewayMapper Members
    }
}
