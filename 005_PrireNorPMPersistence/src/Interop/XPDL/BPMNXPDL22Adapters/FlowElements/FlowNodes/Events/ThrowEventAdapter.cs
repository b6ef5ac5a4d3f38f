/*
 * Converts BPMN 2.0 throw events to and from XPDL 2.2 activities. It handles the parts that throw
 * events share and passes the event-specific part to an adapter that the factory picks by event
 * type. On save, the input set, data inputs and input associations go onto the persisted activity,
 * and a new XPDL event filled by the concrete adapter becomes the activity item. On load, the
 * activity item must be an XPDL event; its BPMN type picks the concrete adapter, and the input
 * sets are attached afterwards. AssociateElements runs over the full list of loaded flow elements
 * and prunes the input associations, and their inputs, that the association adapter marks for
 * removal.
 */
using System;
using System.Collections.Generic;

using PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.FlowNodes.Interfaces;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.XPDL22;

using PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.FlowNodes.Events.ThrowEvents.Interfaces;
using PrireNor.Commons;
using Activity = PrireNor.PM.BusinessEntities.XPDL22.Activity;
using XPDL22 = PrireNor.PM.BusinessEntities.XPDL22;

namespace PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.FlowNodes.Events
{
    internal class ThrowEventAdapter : Interfaces.IConcreteEventAdapter
    {
        private readonly ConcreteThrowEventAdapterFactory _concreteEventAdapterFactory;
        private readonly InputAndOutputSetsAdapter _inputAndOutputSetsAdapter;
        private readonly DataInputOutputsAdapter _dataInputOutputsAdapter;
        private readonly DataAssociationAdapter _dataAssociationAdapter;

        public ThrowEventAdapter(ConcreteThrowEventAdapterFactory concreteEventAdapterFactory,
            InputAndOutputSetsAdapter inputAndOutputSetsAdapter, DataInputOutputsAdapter dataInputOutputsAdapter,
            DataAssociationAdapter dataAssociationAdapter)
        {
            this._concreteEventAdapterFactory = concreteEventAdapterFactory;
            this._inputAndOutputSetsAdapter = inputAndOutputSetsAdapter;
            this._dataInputOutputsAdapter = dataInputOutputsAdapter;
            this._dataAssociationAdapter = dataAssociationAdapter;
        }

        #region IConcreteEventAdapter Members

        /// <summary>
        /// Expects the event to be a ThrowEvent. The input set and the data inputs are written only
        /// when present, but the association list is always handed to the association adapter and
        /// its result appended.
        /// </summary>
        public void PersistConcreteEventProperties(BusinessEntities.BPMN20.Event bpmnEvent, XpdlPersistedActivity persistedActivity)
        {
            ThrowEvent throwEvent = bpmnEvent.CastTo<ThrowEvent>();
            //Input Set
            if (throwEvent.InputSet != null)
            {
                this._inputAndOutputSetsAdapter.Persist(throwEvent.InputSet, persistedActivity.XpdlActivity);
            }
            //Data inputs if exist
            if (throwEvent.DataInputs != null && throwEvent.DataInputs.Count > 0)
            {
                this._dataInputOutputsAdapter.PersistDataInputs(throwEvent.DataInputs, 
                    persistedActivity.XpdlDataInputs);
            }
            //Data inputs associations if exist
            persistedActivity.XpdlDataAssociations.AddRange(
                this._dataAssociationAdapter.PersistInputList(throwEvent.DataInputAssociations));
            //Concrete data
            IConcreteThrowEventAdapter concreteEventAdapter = 
                this._concreteEventAdapterFactory.GetAdapterFromBpmn(bpmnEvent.GetType());

            // A fresh XPDL event is filled by the adapter chosen from the BPMN event's runtime
            // type, so each throw event subclass needs a matching adapter in the factory. The
            // filled event then replaces whatever ActivityItem the activity held.
            var xpdlEvent = new XPDL22.Event();
            concreteEventAdapter.PersistConcreteThrowEventProperties(throwEvent, xpdlEvent);
            persistedActivity.XpdlActivity.ActivityItem = xpdlEvent;
        }

        /// <summary>
        /// Returns null when the activity item is not an XPDL event. Otherwise the XPDL event gives
        /// the BPMN event type, that type picks the concrete adapter, and the input sets are then
        /// loaded onto the new event using allElements.
        /// </summary>
        public BusinessEntities.BPMN20.Event LoadConcreteEvent(Activity xpdlActivity, 
            XpdlPersistedActivityCollection allElements)
        {
            XPDL22.Event xpdlEvent = xpdlActivity.ActivityItem as XPDL22.Event;

            //Properties are concrete depending on the type of event being used.
            if (xpdlEvent != null)
            {
                EventType bpmnEventType = EventAdapter.GetBpmnEventTypeFromXpdl(xpdlEvent);

                IConcreteThrowEventAdapter concreteThrowEventAdapter = 
                    this._concreteEventAdapterFactory.GetAdapterFromBpmnEvent(bpmnEventType);

                ThrowEvent throwEvent = concreteThrowEventAdapter.LoadConcreteThrowEvent(xpdlEvent);

                //Input set if exist
                this._inputAndOutputSetsAdapter.LoadInputSets(xpdlActivity, allElements, throwEvent);

                return throwEvent;
            }
            return null;
        }    
        #endregion
        
        /// <summary>
        /// Needs the complete list of flow elements, because the association adapter decides
        /// against that list which input associations of each throw event to drop. For each dropped
        /// association with a non-empty TargetRef, the data input whose Id string equals that
        /// TargetRef is removed from the event's DataInputs and from its InputSet. For example, an
        /// association with TargetRef "X" takes with it the DataInput whose Id renders as "X".
        /// </summary>
        public void AssociateElements(List<FlowElement> flowElements)
        {
            // Throw events are gathered first, and the loop edits only each event's own lists,
            // never flowElements itself.
            List<FlowElement> throwEvents = flowElements.FindAll(
                flowElement => 
                    flowElement is ThrowEvent);

            foreach (ThrowEvent throwEvent in throwEvents)
            {
                //delete dataassociations and their dataInputs without transition
                List<DataInputAssociation> dataInputAssociationsToRemove = 
                    this._dataAssociationAdapter.GetDataInputAssociationsToRemove(throwEvent, flowElements);
                if (dataInputAssociationsToRemove.Count > 0)
                {
                    foreach (DataInputAssociation dataInputAssociationTmp in dataInputAssociationsToRemove)
                    {
                        throwEvent.DataInputAssociations.Remove(dataInputAssociationTmp);

                        if (dataInputAssociationTmp.TargetRef.Length > 0)
                        {
                            DataInput dataInput = throwEvent.DataInputs.Find(
                                element => 
                                    element.Id.ToString().CompareTo(dataInputAssociationTmp.TargetRef) == 0);
                            if (dataInput != null)
                                throwEvent.DataInputs.Remove(dataInput);

                            if (throwEvent.InputSet != null && throwEvent.InputSet.DataInputs != null)
                                throwEvent.InputSet.DataInputs.Remove(dataInput);
                        }
                    }
                }
            }
        }
    }
}
