/*
 * Converts a BPMN call activity to and from an XPDL Implementation whose Type is a SubFlow, and
 * the SubFlow Id is the only link between the two sides. PersistConcreteActivityProperties writes
 * the called element's Id into a new SubFlow and stores it as the persisted activity's
 * ActivityItem. LoadConcreteActivity reads that ActivityItem back and passes it to Load, which
 * rebuilds a CallActivity. No links between elements are resolved, so AssociateElements does
 * nothing.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using PrireNor.Commons;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.FlowNodes.Interfaces;
using PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.FlowNodes.Activities.Interfaces;

namespace PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.FlowNodes.Activities
{
    internal class CallActivityAdapter : IConcreteActivityAdapter
    {
        #region IConcreteActivityAdapter Members

        public void PersistConcreteActivityProperties(PrireNor.PM.BusinessEntities.BPMN20.Activity bpmnActivity,
            XpdlPersistedActivity persistedActivity,
            FlowElementAdapter flowElementAdapter)
        {
            // The Id written out comes from CalledElementRef, while Load fills CalledElement with
            // a qualified name built from that same Id string.
            PrireNor.PM.BusinessEntities.BPMN20.CallActivity callActivity = UtilCommon.CastTo<PrireNor.PM.BusinessEntities.BPMN20.CallActivity>(bpmnActivity);
            PrireNor.PM.BusinessEntities.XPDL.SubFlow xpdlSubflow = new PrireNor.PM.BusinessEntities.XPDL.SubFlow();

            // When no element is referenced, the SubFlow is still written, with its Id left unset.
            if (callActivity.CalledElementRef != null)
            {
                xpdlSubflow.Id = callActivity.CalledElementRef.Id.ToString();
            }

            PrireNor.PM.BusinessEntities.XPDL.Implementation implementation = new PrireNor.PM.BusinessEntities.XPDL.Implementation()
            {
                Type = xpdlSubflow
            };

            // Set xpdl  persisted activity..
            persistedActivity.XpdlActivity.ActivityItem = implementation;
        }

        public Activity Load(BusinessEntities.XPDL.Implementation implementation)
        {
            if (implementation == null)
            {
                return null;
            }

            PrireNor.PM.BusinessEntities.BPMN20.CallActivity callActivity = new PrireNor.PM.BusinessEntities.BPMN20.CallActivity();
            // If Type is not a SubFlow or its Id is empty, the result is a CallActivity with no
            // CalledElement, not null.
            PrireNor.PM.BusinessEntities.XPDL.SubFlow subFlow = implementation.Type as PrireNor.PM.BusinessEntities.XPDL.SubFlow;
            if (subFlow != null && !String.IsNullOrEmpty(subFlow.Id))
            {
                callActivity.CalledElement = new System.Xml.XmlQualifiedName(subFlow.Id);
            }

            return callActivity;
        }

        public Activity LoadConcreteActivity(XpdlPersistedActivity persistedActivity,
            XpdlPersistedActivityCollection allElements,
            FlowElementAdapter flowElementAdapter,
            Guid diagramId)
        {
            // Returns null when the ActivityItem is missing or is not an Implementation.
            PrireNor.PM.BusinessEntities.XPDL.Implementation implementation = persistedActivity.XpdlActivity.ActivityItem as PrireNor.PM.BusinessEntities.XPDL.Implementation;
            if (implementation != null)
            {
                return Load(implementation);
            }

            return null;
        }

        public void AssociateElements(List<FlowElement> flowElements) { }

        #endregion
    }
}
