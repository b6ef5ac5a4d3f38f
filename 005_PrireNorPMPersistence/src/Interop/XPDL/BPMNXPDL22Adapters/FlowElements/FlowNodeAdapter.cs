/*
 * Converts BPMN 2.0 flow nodes to XPDL 2.2 activities and back. It handles the properties every
 * node shares itself and hands type-specific work to an adapter from the concrete flow-node
 * adapter factory. On export, PersistConcreteFlowElementProperties builds an Activity, wraps it in
 * an XpdlPersistedActivity, lets the concrete adapter fill the wrapper and stores it on the
 * persisted element. AddElementsToProcess then appends the collected activities and data
 * associations to the process. On import, LoadConcreteFlowElements builds nodes from the
 * activities, and AssociateElements gives the loaded list to every concrete adapter so each can
 * link elements.
 */
using System;
using System.Collections.Generic;
using PrireNor.Commons;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.XPDL22;
using PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.FlowNodes.Interfaces;
using PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.Interfaces;
using Activity = PrireNor.PM.BusinessEntities.XPDL22.Activity;
using BlockActivity = PrireNor.PM.BusinessEntities.XPDL.BlockActivity;
using BlockActivityView = PrireNor.PM.BusinessEntities.XPDL.BlockActivityView;

using Documentation = PrireNor.PM.BusinessEntities.XPDL.Documentation;

namespace PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements
{
    /// <summary>
    /// Parent adapter for all the concrete activity alements
    /// </summary>
    internal class FlowNodeAdapter : IConcreteFlowElementAdapter
    {
        /// <summary>
        /// Picks the per-type adapter by BPMN runtime type on export and by the XPDL activity on
        /// import. Its AllAdapters list also drives AssociateElements.
        /// </summary>
        private readonly ConcreteFlowNodeAdapterFactory _concreteFlowNodeAdapterFactory;
        private readonly ElementIdAdapter _elementIdAdapter;
        private readonly ElementGraphicsInfoAdapter _elementGraphicsInfoAdapter;
        private readonly ExtendedAttributesAdapter _extendedAttributesAdapter;

        public FlowNodeAdapter(ExtendedAttributesAdapter extendedAttributesAdapter, ConcreteFlowNodeAdapterFactory concreteFlowNodeAdapterFactory, ElementIdAdapter elementIdAdapter, ElementGraphicsInfoAdapter elementGraphicsInfoAdapter)
        {
            _extendedAttributesAdapter = extendedAttributesAdapter;
            _concreteFlowNodeAdapterFactory = concreteFlowNodeAdapterFactory;
            _elementIdAdapter = elementIdAdapter;
            _elementGraphicsInfoAdapter = elementGraphicsInfoAdapter;
        }

        /// <summary>
        /// Persists properties of the concrete flow elements
        /// Morphs a BPMN2.0 FlowElement into an XPDL2.2 Activity
        /// </summary>
        /// <param name="bpmnFlowElement"></param>
        /// <param name="persistedFlowElement"></param>
        /// <param name="flowElementAdapter"></param>
        public void PersistConcreteFlowElementProperties(FlowElement bpmnFlowElement, XpdlPersistedFlowElement persistedFlowElement, FlowElementAdapter flowElementAdapter)
        {
            // Common properties
            var flowNode = bpmnFlowElement.CastTo<FlowNode>();
            // The activity id is the node's Guid as text. A null DisplayName becomes an empty
            // string, so Name is never null, while Documentation is copied as it is.
            var activity = new Activity()
            {
                Id = flowNode.Id.ToString(),
                Name = flowNode.DisplayName ?? String.Empty,
                Documentation = new Documentation() { Value = flowNode.Documentation },
            };

            // Description repeats the documentation text, so both XPDL fields carry the same
            // value.
            activity.Description = new Description() { Value = activity.Documentation.Value };

            // Graphic Properties
            activity.NodeGraphicsInfos = new NodeGraphicsInfos();
            // Exactly one NodeGraphicsInfo entry is written per activity, built from the element's
            // graphical data.
            activity.NodeGraphicsInfos.NodeGraphicsInfo.Add(_elementGraphicsInfoAdapter.Persist(bpmnFlowElement));

            // Extended attributes property
            activity.ExtendedAttributes = _extendedAttributesAdapter.Persist(flowNode);

            var xpdlPersistedActivity = new XpdlPersistedActivity(activity);
            // The adapter is chosen from the node's runtime type, not the declared FlowNode type,
            // so each subclass gets its own handling.
            IConcreteFlowNodeAdapter concreteFlowNodeAdapter = _concreteFlowNodeAdapterFactory.GetAdapterFromBpmn(flowNode.GetType());

            concreteFlowNodeAdapter.PersistConcreteFlowNodeProperties(flowNode, xpdlPersistedActivity, flowElementAdapter);

            // The wrapper is stored rather than the bare Activity, so anything the concrete
            // adapter added to it, including data associations, travels with it to
            // AddElementsToProcess.
            persistedFlowElement.ActivityElements = xpdlPersistedActivity;
        }

        /// <summary>
        /// Adds the Activity and DataAssociation collections in the XPDL process
        /// </summary>
        public void AddElementsToProcess(IProcess xpdlProcess, XpdlPersistedFlowElementCollection persistedFlowElements)
        {
            // When nothing was collected the process is left untouched, and even its Activities
            // container is not created.
            if (persistedFlowElements == null || persistedFlowElements.ActivityElements == null)
            {
                return;
            }

            // The container is created only when missing, and AddRange appends, so activities from
            // repeated calls accumulate instead of replacing earlier ones.
            if (xpdlProcess.Activities == null)
            {
                xpdlProcess.Activities = new Activities();
            }

            xpdlProcess.Activities.Activity.AddRange(persistedFlowElements.ActivityElements.XpdlActivities);

            // DataAssociations is created only when there is at least one association, so a
            // process without any gets no empty element.
            if (persistedFlowElements.ActivityElements.XpdlDataAssociations.Count > 0)
            {
                if (xpdlProcess.DataAssociations == null)
                {
                    xpdlProcess.DataAssociations = new DataAssociations();
                }

                xpdlProcess.DataAssociations.Items.AddRange(persistedFlowElements.ActivityElements.XpdlDataAssociations);
            }
        }

        /// <summary>
        /// Loads a list of FlowElements
        /// </summary>
        public List<FlowElement> LoadConcreteFlowElements(Guid diagramId, XpdlPersistedFlowElementCollection xpdlElements, FlowElementAdapter flowElementAdapter)
        {
            var bpmnElements = new List<FlowElement>();
            // Requires xpdlElements and its ActivityElements to be non-null, because both are
            // dereferenced directly here.
            foreach (var xpdlActivity in xpdlElements.ActivityElements.XpdlActivities)
            {
                IConcreteFlowNodeAdapter concreteAdapter = _concreteFlowNodeAdapterFactory.GetAdapterFromXpdl(xpdlActivity);

                // The concrete adapter receives the whole wrapper, not just this activity, so it
                // can consult related items when building the node.
                FlowNode bpmnFlow = concreteAdapter.LoadConcreteFlowNode(xpdlActivity, xpdlElements.ActivityElements, flowElementAdapter, diagramId);
                // A null result skips the activity, so the returned list can be shorter than the
                // XPDL activity list.
                if (bpmnFlow != null)
                {
                    // Set the id.
                    bpmnFlow.Id = _elementIdAdapter.GetId(xpdlActivity.Id);

                    // Common properties
                    bpmnFlow.DisplayName = xpdlActivity.Name;
                    // Missing documentation becomes an empty string rather than null.
                    bpmnFlow.Documentation = xpdlActivity.Documentation == null ? String.Empty : xpdlActivity.Documentation.Value;
                    
                    // Graphic props - If there is any
                    if (xpdlActivity.NodeGraphicsInfos != null)
                    {
                        // Establish if the given activity should be a divider in the LaneSet
                        bool dividesLaneSet = false;
                        if (xpdlActivity.ActivityItem is BlockActivity)
                        {
                            // Only a BlockActivity whose view is HORIZONTAL counts as dividing the
                            // lane set. Every other activity passes false.
                            dividesLaneSet = ((BlockActivity)xpdlActivity.ActivityItem).View == BlockActivityView.HORIZONTAL;
                        }
                        // Graphics are loaded only when NodeGraphicsInfos exists. Otherwise the
                        // node keeps whatever GraphicalProperties it already had. The current and
                        // default properties are passed in, and the result replaces the current
                        // value.
                        bpmnFlow.GraphicalProperties = _elementGraphicsInfoAdapter.Load(
                            bpmnFlow.GraphicalProperties, 
                            xpdlActivity.NodeGraphicsInfos, 
                            bpmnFlow.DefaultGraphicalProperties, 
                            dividesLaneSet);
                    }

                    // Extended props
                    _extendedAttributesAdapter.Load(diagramId, bpmnFlow, xpdlActivity.ExtendedAttributes);

                    bpmnElements.Add(bpmnFlow);
                }
            }
            return bpmnElements;
        }

        /// <summary>
        /// Associate elements (loaded) into the diagram
        /// </summary>
        public void AssociateElements(List<FlowElement> flowElements)
        {
            // Every registered adapter gets the full list, not only the adapters used during
            // loading, so each one sees elements of every type.
            foreach (IConcreteFlowNodeAdapter concreteFlowNodeAdapter in _concreteFlowNodeAdapterFactory.AllAdapters)
            {
                concreteFlowNodeAdapter.AssociateElements(flowElements);
            }
        }
    }
}
