/*
 * Converts BPMN 2.0 catch events to and from XPDL 2.2 activities, and repairs object links between
 * events and other flow elements after loading. Persisting writes the event's output set, data
 * outputs and data output associations into the persisted activity. It then passes a new XPDL
 * Event to a concrete adapter chosen from the factory by the event's runtime type. Loading reads
 * that Event back, picks a concrete adapter by the BPMN event type derived from it, and then loads
 * the output sets. AssociateElements resolves references by Id across the whole element list, so
 * it has to run once every flow element is loaded.
 */
using PrireNor.Commons;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.XPDL22;
using PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements;
using PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.FlowNodes.Events.CatchEvents.Interfaces;
using PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.FlowNodes.Events.Interfaces;
using PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.FlowNodes.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.FlowNodes.Events
{
    internal class CatchEventAdapter : IConcreteEventAdapter
    {
        /// <summary>
        /// Supplies the concrete adapter for each catch-event subtype; it is used when persisting
        /// and when loading.
        /// </summary>
        private readonly ConcreteCatchEventAdapterFactory _concreteEventAdapterFactory;
        private readonly InputAndOutputSetsAdapter _inputAndOutputSetsAdapter;
        private readonly DataInputOutputsAdapter _dataInputOutputsAdapter;
        private readonly DataAssociationAdapter _dataAssociationAdapter;

        public CatchEventAdapter(ConcreteCatchEventAdapterFactory concreteEventAdapterFactory, 
            InputAndOutputSetsAdapter inputAndOutputSetsAdapter,
            DataInputOutputsAdapter dataInputOutputsAdapter,
            DataAssociationAdapter dataAssociationAdapter)
        {
            _concreteEventAdapterFactory = concreteEventAdapterFactory;
            _inputAndOutputSetsAdapter = inputAndOutputSetsAdapter;
            _dataInputOutputsAdapter = dataInputOutputsAdapter;
            _dataAssociationAdapter = dataAssociationAdapter;
        }

        /// <summary>
        /// The event must be a CatchEvent, because the cast below needs it.
        /// </summary>
        public void PersistConcreteEventProperties(BusinessEntities.BPMN20.Event bpmnEvent, XpdlPersistedActivity persistedActivity)
        {
            var bpmnCatchEvent = UtilCommon.CastTo<CatchEvent>(bpmnEvent);

            if(bpmnCatchEvent.OutputSet != null)
            {
                _inputAndOutputSetsAdapter.Persist(bpmnCatchEvent.OutputSet, persistedActivity.XpdlActivity);
            }

            // A null or empty data output list is skipped, so no data outputs are written for it.
            if (bpmnCatchEvent.DataOutputs != null && bpmnCatchEvent.DataOutputs.Count > 0)
            {
                _dataInputOutputsAdapter.PersistDataOutputs(bpmnCatchEvent.DataOutputs, persistedActivity.XpdlDataOutputs);
            }

            // The produced associations are appended to the activity's list; existing entries
            // stay.
            persistedActivity.XpdlDataAssociations.AddRange(_dataAssociationAdapter.PersistOutputList(bpmnCatchEvent.DataOutputAssociations));

            var xpdlEvent = new BusinessEntities.XPDL22.Event();

            // The adapter is selected from the runtime type of the event, so a subclass gets its
            // own adapter rather than a shared one.
            var concreteBpmnCatchEventAdapter = _concreteEventAdapterFactory.GetAdapterFromBpmn(bpmnEvent.GetType());

            concreteBpmnCatchEventAdapter.PersistConcreteCatchEventProperties(bpmnCatchEvent, xpdlEvent);

            // Any activity item already on the XPDL activity is replaced by this event.
            persistedActivity.XpdlActivity.ActivityItem = xpdlEvent;

        }

        /// <summary>
        /// Returns null when the activity's item is not an XPDL Event. Output sets are loaded after
        /// the concrete event is built, because they are attached to that event.
        /// </summary>
        public BusinessEntities.BPMN20.Event LoadConcreteEvent(BusinessEntities.XPDL22.Activity xpdlActivity, XpdlPersistedActivityCollection allElements)
        {
            var xpdlEvent = xpdlActivity.ActivityItem as BusinessEntities.XPDL22.Event;

            if (xpdlEvent != null)
            {
                var bpmnEventType = EventAdapter.GetBpmnEventTypeFromXpdl(xpdlEvent);

                var concreteCatchEventAdapter = _concreteEventAdapterFactory.GetAdapterFromBpmnEvent(bpmnEventType);

                var bpmnCatchEvent = concreteCatchEventAdapter.LoadConcreteCatchEvent(xpdlEvent);

                _inputAndOutputSetsAdapter.LoadOutputSets(xpdlActivity, allElements, bpmnCatchEvent);

                return bpmnCatchEvent;
            }

            return null;

        }


        /// <summary>
        /// First drops the data output associations that the data association adapter reports for
        /// removal, together with the data outputs they name. Then it resolves the remaining
        /// associations to element objects.
        /// </summary>
        public void AssociateElements(List<BusinessEntities.BPMN20.FlowElement> flowElements)
        {
            var catchEvents = flowElements.FindAll(flowElement => flowElement is BusinessEntities.BPMN20.CatchEvent);

            // FindAll kept only CatchEvent instances, so the cast in the loop holds.
            foreach (CatchEvent catchEevent in catchEvents)
            {
                var toRemoveDataOutputAssociations = _dataAssociationAdapter.GetDataOutputAssociationsToRemove
                    (catchEevent, flowElements);

                if (toRemoveDataOutputAssociations.Count > 0)
                {
                    // The loop walks the removal list and removes items from the event's own
                    // lists.
                    using (var enumeratorDataOutputAssociationToRemove = toRemoveDataOutputAssociations.GetEnumerator())
                    {
                        while (enumeratorDataOutputAssociationToRemove.MoveNext())
                        {
                            var dataOutputAssociationTmp = enumeratorDataOutputAssociationToRemove.Current;
                            catchEevent.DataOutputAssociations.Remove(dataOutputAssociationTmp);
                            // Only the first source reference is used, and it names a data output
                            // by its Id string.
                            if (dataOutputAssociationTmp.SourceRef.Length > 0)
                            {
                                var dataOutputToRemove = catchEevent.DataOutputs.Find(element =>
                                    element.Id.ToString().CompareTo(dataOutputAssociationTmp.SourceRef[0]) == 0);
                                if (dataOutputToRemove != null)
                                {
                                    //remove the associated data output from dataoutputs
                                    catchEevent.DataOutputs.Remove(dataOutputToRemove);
                                }
                                // The output set is cleaned as well, so that it holds no data
                                // output that was dropped from the event.
                                if (catchEevent.OutputSet != null && catchEevent.OutputSet.DataOutputs != null)
                                {
                                    //remove the associated data output from outputSet
                                    catchEevent.OutputSet.DataOutputs.Remove(dataOutputToRemove);
                                }
                            }
                        }
                    }
                }
            }

            // Pruning comes first, so that removed associations are not resolved. Output
            // associations are resolved before input associations.
            UpdateDataOutputAssociations(flowElements);
            UpdateDataInputAssociations(flowElements);
        }

        /// <summary>
        /// For each catch event, sets the Target of every data output association to the flow
        /// element whose Id string equals TargetRef. An empty TargetRef, or no matching element,
        /// leaves Target unchanged.
        /// </summary>
        private void UpdateDataOutputAssociations(List<BusinessEntities.BPMN20.FlowElement> flowElements)
        {
            var catchEvents = flowElements.FindAll(flowElement => flowElement is BusinessEntities.BPMN20.CatchEvent);
            foreach (CatchEvent catchEvent in catchEvents)
            {
                if (catchEvent.DataOutputAssociations != null)
                {
                    using (var enumeratorDataOutputAssociation = catchEvent.DataOutputAssociations.GetEnumerator())
                    {
                        while (enumeratorDataOutputAssociation.MoveNext())
                        {
                            var dataOutput = enumeratorDataOutputAssociation.Current;
                            // update output reference 
                            if (!string.IsNullOrEmpty(dataOutput.TargetRef))
                            {
                                // Find returns the first match, so if two elements share an Id the
                                // earlier one in the list wins.
                                var targetDataObjectOrTaskAssociated =
                                    flowElements.Find(
                                        item => string.Compare(item.Id.ToString(), dataOutput.TargetRef.ToString()) == 0);

                                if (targetDataObjectOrTaskAssociated != null)
                                {
                                    dataOutput.Target = targetDataObjectOrTaskAssociated;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Resolves the Source of each data input association on throw events, using the first
        /// SourceRef entry. An unmatched or missing reference leaves Source as it was.
        /// </summary>
        private void UpdateDataInputAssociations(List<BusinessEntities.BPMN20.FlowElement> flowElements)
        {
            var throwEvents = flowElements.FindAll(flowElement => flowElement is BusinessEntities.BPMN20.ThrowEvent);
            foreach (ThrowEvent throwEvent in throwEvents)
            {
                // Check input references
                if (throwEvent.DataInputAssociations != null)
                {
                    using (var enumeratorDataInputAssociation = throwEvent.DataInputAssociations.GetEnumerator())
                    {
                        while (enumeratorDataInputAssociation.MoveNext())
                        {
                            var dataInput = enumeratorDataInputAssociation.Current;
                            // update references 
                            if (dataInput.SourceRef != null && dataInput.SourceRef.Length > 0 && !string.IsNullOrEmpty(dataInput.SourceRef[0]))
                            {
                                var sourceAssociated =
                                    flowElements.Find(
                                        item => string.Compare(item.Id.ToString(), dataInput.SourceRef[0].ToString()) == 0);

                                if (sourceAssociated != null)
                                {
                                    dataInput.Source = sourceAssociated;
                                }
                            }

                        }
                    }
                }
            }

        }
    }
}
