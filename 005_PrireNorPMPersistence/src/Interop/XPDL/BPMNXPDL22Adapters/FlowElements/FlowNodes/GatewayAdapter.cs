/*
 * Converts BPMN gateways to XPDL Route items and back. The direction shared by all gateways is
 * mapped here in both directions, while each gateway kind's own fields go through an
 * IConcreteGatewayAdapter that the factory picks by BPMN gateway type. On load, that type is first
 * derived from the route's GatewayType and ExclusiveType. After the flow elements are loaded,
 * AssociateElements links each gateway that supports a default flow to its default sequence flow.
 */
using PrireNor.Commons;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.XPDL22;
using PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.FlowNodes.Gateways.Interfaces;
using PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.FlowNodes.Interfaces;
using System;
using System.Collections.Generic;
using BPMN20 = PrireNor.PM.BusinessEntities.BPMN20;
using XPDL22 = PrireNor.PM.BusinessEntities.XPDL22;
using Route = PrireNor.PM.BusinessEntities.XPDL.Route;
using RouteExclusiveType = PrireNor.PM.BusinessEntities.XPDL.RouteExclusiveType;
using RouteGatewayType = PrireNor.PM.BusinessEntities.XPDL.RouteGatewayType;

namespace PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.FlowNodes
{
    internal class GatewayAdapter : IConcreteFlowNodeAdapter
    {
        /// <summary>
        /// The factory is keyed by BPMN gateway type and is used in both directions.
        /// </summary>
        private readonly ConcreteGatewayAdapterFactory _concreteGatewayAdapterFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="GatewayAdapter"/> class.
        /// </summary>
        /// <param name="concreteGatewayAdapterFactory">The concrete gateway adapter factory.</param>
        public GatewayAdapter(
            ConcreteGatewayAdapterFactory concreteGatewayAdapterFactory)
        {
            this._concreteGatewayAdapterFactory = concreteGatewayAdapterFactory;
        }

        /// <summary>
        /// Persists the concrete flow node properties.
        /// </summary>
        /// <param name="bpmnFlowNode">The BPMN flow node.</param>
        /// <param name="persistedActivity">The persisted activity.</param>
        /// <param name="flowElementAdapter">The flow element adapter.</param>
        public void PersistConcreteFlowNodeProperties(FlowNode bpmnFlowNode,
            XpdlPersistedActivity persistedActivity, FlowElementAdapter flowElementAdapter)
        {
            var bpmnGateway = UtilCommon.CastTo<BPMN20.Gateway>(bpmnFlowNode);
            // The gateway is stored as the activity's item, which is how the loader recognises it
            // as a Route.
            persistedActivity.XpdlActivity.ActivityItem = PersistRoute(bpmnGateway);
        }

        /// <summary>
        /// Persists the route.
        /// </summary>
        /// <param name="bpmnGateway">The BPMN gateway.</param>
        /// <returns></returns>
        private Route PersistRoute(BPMN20.Gateway bpmnGateway)
        {
            // Direction is set here, and the concrete adapter then fills the type-specific fields
            // of the same route object.
            var xpdlRoute = new Route
            {
                GatewayDirection = this.GetXpdlGatewayDirection(bpmnGateway.GatewayDirection),
            };

            // The adapter is chosen by the gateway's runtime type, so a subclass needs its own
            // factory entry.
            IConcreteGatewayAdapter concreteGatewayAdapter =
                this._concreteGatewayAdapterFactory.GetAdapterFromBpmn(bpmnGateway.GetType());

            concreteGatewayAdapter.PersistConcreteGatewayItem(bpmnGateway, xpdlRoute);
            return xpdlRoute;
        }

        /// <summary>
        /// Gets the xpdl gateway direction.
        /// </summary>
        /// <param name="bpmnGateDirection">The BPMN gate direction.</param>
        /// <returns></returns>
        /// <exception cref="System.NotSupportedException"></exception>
        private RouteGatewayDirection GetXpdlGatewayDirection(GatewayDirection bpmnGateDirection)
        {
            // The mapping is one-to-one; any direction outside the four known values throws
            // NotSupportedException.
            switch (bpmnGateDirection)
            {
                case GatewayDirection.Converging:
                    return RouteGatewayDirection.Converging;

                case GatewayDirection.Diverging:
                    return RouteGatewayDirection.Diverging;

                case GatewayDirection.Mixed:
                    return RouteGatewayDirection.Mixed;

                case GatewayDirection.Unspecified:
                    return RouteGatewayDirection.Unspecified;

                default:
                    throw new System.NotSupportedException();
            }
        }

        /// <summary>
        /// Loads the concrete flow node.
        /// </summary>
        /// <param name="xpdlActivity">The XPDL activity.</param>
        /// <param name="allElements">All elements.</param>
        /// <param name="flowElementAdapter">The flow element adapter.</param>
        /// <param name="diagramId">The diagram id.</param>
        /// <returns></returns>
        public FlowNode LoadConcreteFlowNode(XPDL22.Activity xpdlActivity, XpdlPersistedActivityCollection allElements, FlowElementAdapter flowElementAdapter, Guid diagramId)
        {
            var xpdlRoute = xpdlActivity.ActivityItem as Route;
            // Any item other than a Route yields null instead of throwing.
            if (xpdlRoute == null)
            {
                return null;
            }

            return this.LoadGateway(xpdlRoute);
        }

        /// <summary>
        /// Loads the gateway.
        /// </summary>
        /// <param name="xpdlRoute">The XPDL route.</param>
        /// <returns></returns>
        private BPMN20.Gateway LoadGateway(Route xpdlRoute)
        {
            // Loading goes from the route to a BPMN type first, so the same factory lookup by BPMN
            // type serves both directions.
            Type bpmnGatewayType = GetBpmnGatewayTypeFromXpdl(xpdlRoute);

            IConcreteGatewayAdapter concreteGatewayAdapter =
                _concreteGatewayAdapterFactory.GetAdapterFromBpmn(bpmnGatewayType);

            BPMN20.Gateway gateway = concreteGatewayAdapter.LoadConcreteGateway(xpdlRoute);

            // Direction is applied only when the concrete adapter actually returned a gateway.
            if (gateway != null)
            {
                gateway.GatewayDirection = GetBpmnGatewayDirection(xpdlRoute.GatewayDirection);
            }

            return gateway;
        }

        /// <summary>
        /// Gets the BPMN gateway direction.
        /// </summary>
        /// <param name="routeGatewayDirection">The route gateway direction.</param>
        /// <returns></returns>
        /// <exception cref="System.NotSupportedException"></exception>
        private GatewayDirection GetBpmnGatewayDirection(RouteGatewayDirection routeGatewayDirection)
        {
            switch (routeGatewayDirection)
            {
                case RouteGatewayDirection.Converging:
                    return GatewayDirection.Converging;

                case RouteGatewayDirection.Diverging:
                    return GatewayDirection.Diverging;

                case RouteGatewayDirection.Mixed:
                    return GatewayDirection.Mixed;

                case RouteGatewayDirection.Unspecified:
                    return GatewayDirection.Unspecified;

                default:
                    throw new System.NotSupportedException();
            }
        }

        /// <summary>
        /// Associates the elements.
        /// </summary>
        /// <param name="flowElements">The flow elements.</param>
        public void AssociateElements(List<FlowElement> flowElements)
        {
            // When no gateway supports a default flow, the method does nothing else.
            List<FlowElement> gatewaysWithDefaultSequenceFlow =
                flowElements.FindAll(flowElement => flowElement is IGatewayWithDefaultSequenceFlow);

            if (gatewaysWithDefaultSequenceFlow.Count > 0)
            {
                // Only sequence flows marked with the Default condition type are candidates.
                List<FlowElement> pendingSequenceFlows = flowElements.FindAll(
                    flowElement =>
                        flowElement is SequenceFlow
                        && ((SequenceFlow)flowElement).ConditionType ==
                        BPMN20.ConditionType.Default);

                foreach (IGatewayWithDefaultSequenceFlow gatewayWithDefaultSequenceFlow in
                    gatewaysWithDefaultSequenceFlow)
                {
                    // The first default flow whose SourceRef equals the gateway's Id string wins;
                    // for example, with gateway G and default flows F1 from G and F2 from H, G
                    // gets F1. The cast is always non-null because the list holds only sequence
                    // flows.
                    FlowElement defaultSequenceFlow = pendingSequenceFlows.Find(
                        (flowElement =>
                            (flowElement as SequenceFlow).SourceRef ==
                            gatewayWithDefaultSequenceFlow.Id.ToString()));

                    // A gateway without a matching default flow keeps its current values.
                    if (defaultSequenceFlow != null)
                    {
                        gatewayWithDefaultSequenceFlow.DefaultSequenceFlow =
                            (SequenceFlow)defaultSequenceFlow;
                        // The object reference and its Id string are both stored, so the two stay
                        // consistent.
                        gatewayWithDefaultSequenceFlow.Default = defaultSequenceFlow.Id.ToString();
                    }

                }
            }
        }

        /// <summary>
        /// Gets the type of the BPMN gateway from XPDL.
        /// </summary>
        /// <param name="xpdlRoute">The XPDL route.</param>
        public static Type GetBpmnGatewayTypeFromXpdl(Route xpdlRoute)
        {
            // A null route throws ArgumentNullException instead of falling through to
            // NotSupportedException.
            if (xpdlRoute == null)
            {
                throw new ArgumentNullException("xpdlRoute");
            }

            // Inclusive and complex routes map directly, whatever their exclusive or event flags
            // are.
            if (xpdlRoute.GatewayType == RouteGatewayType.INCLUSIVE)
            {
                return typeof(InclusiveGateway);
            }

            if (xpdlRoute.GatewayType == RouteGatewayType.Complex)
            {
                return typeof(ComplexGateway);
            }

            // A parallel route with ParallelEventBased set is an event-based gateway, not a
            // parallel one; so is the Event route EventBasedGatewayAdapter writes for it.
            if (xpdlRoute.GatewayType == RouteGatewayType.Parallel || xpdlRoute.GatewayType == RouteGatewayType.Event)
            {
                return xpdlRoute.ParallelEventBased
                    ? typeof(EventBasedGateway)
                    : typeof(ParallelGateway);
            }

            // Exclusive routes need an ExclusiveType of Data or Event; any other value
            // throws.
            if (xpdlRoute.GatewayType == RouteGatewayType.Exclusive)
            {
                if (xpdlRoute.ExclusiveType == RouteExclusiveType.Data)
                {
                    return typeof(ExclusiveGateway);
                }

                if (xpdlRoute.ExclusiveType == RouteExclusiveType.Event)
                {
                    return typeof(EventBasedGateway);
                }

                throw new NotSupportedException();
            }

            // Any other GatewayType value is rejected.
            throw new NotSupportedException("Xpdl.Route type not supported.");
        }
    }
}
