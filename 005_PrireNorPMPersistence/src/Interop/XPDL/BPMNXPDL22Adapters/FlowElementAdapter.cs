/*
 * Dispatches flow elements between the business model and their persisted XPDL form through
 * concrete adapters supplied by a factory. Persist picks an adapter by the element's runtime type
 * and hands itself to that adapter. Adding to a process and loading both fan out over every
 * adapter. Loading runs two passes, first loading and then associating, so links can point to
 * elements made by any adapter.
 */
using System;
using System.Collections.Generic;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements;
using PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.Interfaces;
using PrireNor.PM.BusinessEntities.XPDL22;

namespace PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters
{
    class FlowElementAdapter
    {
        readonly SequenceFlowAdapter _sequenceFlowAdapter;
        readonly DataObjectAdapter _dataObjectAdapter;
        readonly FlowNodeAdapter _flowNodeAdapter;
        readonly ConcreteFlowElementAdapterFactory _concreteFlowElementAdapterFactory;

        public FlowElementAdapter(
            SequenceFlowAdapter sequenceFlowAdapter,
            DataObjectAdapter dataObjectAdapter,
            FlowNodeAdapter flowNodeAdapter,
            ConcreteFlowElementAdapterFactory concreteFlowElementAdapterFactory)
        {
            _sequenceFlowAdapter = sequenceFlowAdapter;
            _dataObjectAdapter = dataObjectAdapter;
            _flowNodeAdapter = flowNodeAdapter;
            _concreteFlowElementAdapterFactory = concreteFlowElementAdapterFactory;
        }

        /// <summary>
        /// ConvertAll keeps the count and order of the container's FlowElements, one persisted
        /// entry per element.
        /// </summary>
        public XpdlPersistedFlowElementCollection PersistList(IFlowElementsContainer elementsContainer)
        {
            List<XpdlPersistedFlowElement> flowElementsMapped = elementsContainer.FlowElements.ConvertAll(element =>
            {
                return Persist(element);
            });

            return new XpdlPersistedFlowElementCollection(flowElementsMapped);
        }

        public XpdlPersistedFlowElement Persist(FlowElement flowElement)
        {
            var xpdlPersitedFlowElement = new XpdlPersistedFlowElement();
            // The adapter is chosen from the element's exact runtime type. Passing this gives the
            // concrete adapter access back to the dispatcher.
            var concreteAdapter = _concreteFlowElementAdapterFactory.GetAdapterFromBpmn(flowElement.GetType());

            concreteAdapter.PersistConcreteFlowElementProperties(flowElement, xpdlPersitedFlowElement, this);

            return xpdlPersitedFlowElement;
        }

        /// <summary>
        /// Each adapter first adds its own part to the process. The activity sets and data
        /// inputs/outputs gathered under ActivityElements are then appended to the caller's lists.
        /// A null collection, or null ActivityElements, leaves those lists untouched.
        /// </summary>
        public void AddElementsToProcess(IProcess xpdlProcess, XpdlPersistedFlowElementCollection persistedFlowNodes, List<ActivitySet> activitySets, List<DataInputOutput> xpdlDataInputs, List<DataInputOutput> xpdlDataOutputs)
        {
            if (persistedFlowNodes == null)
                return;

            foreach (var adapter in _concreteFlowElementAdapterFactory.AllAdapters)
                adapter.AddElementsToProcess(xpdlProcess,persistedFlowNodes);

            var flowNodes = persistedFlowNodes.ActivityElements;

            if (flowNodes == null)
                return;

            activitySets.AddRange(flowNodes.ActivitySets);
            xpdlDataInputs.AddRange(flowNodes.XpdlDataInputs);
            xpdlDataOutputs.AddRange(flowNodes.XpdlDataOutputs);
        }

        public List<FlowElement> LoadElements(Guid diagramId, XpdlPersistedFlowElementCollection xpdlElements)
        {
            var result = new List<FlowElement>();

            foreach (var adapter in _concreteFlowElementAdapterFactory.AllAdapters)
            {
                result.AddRange(adapter.LoadConcreteFlowElements(diagramId, xpdlElements,this));
            }

            // This pass starts only after every adapter has loaded, so each association sees the
            // complete result list.
            foreach (var adapter in _concreteFlowElementAdapterFactory.AllAdapters)
            {
                adapter.AssociateElements(result);
            }

            return result;
        }
    }
}
