/*
 * Converts BPMN data objects to XPDL 2.2 data objects and back again.
 * PersistConcreteFlowElementProperties builds one XPDL data object per BPMN element and stores it
 * on the persisted flow element. AddElementsToProcess later moves the collected objects into the
 * process's DataObjects list. LoadConcreteFlowElements runs the reverse mapping on each stored
 * XPDL data object through LoadDataObject. Ids, graphics and extended attributes go through the
 * three injected helper adapters. Data objects take part in no associations, so AssociateElements
 * has nothing to link.
 */
using PrireNor.Commons;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.XPDL22;
using PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.Interfaces;

using System;
using System.Collections.Generic;

using ContainerDataObject = PrireNor.PM.BusinessEntities.BPMN20.DataObject;
using DataObject = PrireNor.PM.BusinessEntities.XPDL22.DataObject;


using Documentation = PrireNor.PM.BusinessEntities.XPDL.Documentation;

namespace PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements
{
    internal class DataObjectAdapter : IConcreteFlowElementAdapter
    {
        /// <summary>
        /// Helper adapters come from the constructor and are shared by the persist and load paths.
        /// </summary>
        private readonly ExtendedAttributesAdapter _extendedAttributesAdapter;
        private readonly ElementIdAdapter _elementIdAdapter;
        private readonly ElementGraphicsInfoAdapter _elementGraphicsInfoAdapter;

        public DataObjectAdapter(ElementIdAdapter elementIdAdapater,
                                 ElementGraphicsInfoAdapter elementGraphicsInfoAdapter,
                                 ExtendedAttributesAdapter extendedAttributesAdapter)
        {
            _elementIdAdapter = elementIdAdapater;
            _elementGraphicsInfoAdapter = elementGraphicsInfoAdapter;
            _extendedAttributesAdapter = extendedAttributesAdapter;
        }

        public void PersistConcreteFlowElementProperties(FlowElement bpmnFlowElement,
                                                         XpdlPersistedFlowElement persistedFlowElement,
                                                         FlowElementAdapter flowElementAdapter)
        {
            // The element is cast to the BPMN data object type. The XPDL object is built fresh on
            // each call and is only attached at the end.
            var bpmnDataObject = bpmnFlowElement.CastTo<ContainerDataObject>();
            var xpdlDataObject = new DataObject();
            // The id is written as text, and LoadDataObject turns it back through the id adapter's
            // GetId.
            xpdlDataObject.Id = bpmnDataObject.Id.ToString();
            xpdlDataObject.Name = bpmnDataObject.DisplayName;
            // When the data state is missing, State stays unset, and LoadDataObject then creates
            // no DataState.
            if (bpmnDataObject.DataState != null)
            {
                xpdlDataObject.State = bpmnDataObject.DataState.DisplayName;
            }
            // Object, NodeGraphicsInfos and DataField are always created here, even when the
            // documentation is null or IsCollection is false. The load path, by contrast, accepts
            // each of them being absent.
            xpdlDataObject.Object = new PrireNor.PM.BusinessEntities.XPDL.Object();
            xpdlDataObject.Object.Documentation = new Documentation
                {
                    Value = bpmnDataObject.Documentation,
                };

            xpdlDataObject.NodeGraphicsInfos = new NodeGraphicsInfos();
            // Exactly one graphics entry is added for each data object.
            xpdlDataObject.NodeGraphicsInfos.NodeGraphicsInfo.Add(_elementGraphicsInfoAdapter.Persist(bpmnDataObject));

            xpdlDataObject.DataField = new DataField();
            // The BPMN collection flag maps onto the data field's array flag.
            xpdlDataObject.DataField.IsArray = bpmnDataObject.IsCollection;

            xpdlDataObject.ExtendedAttributes = _extendedAttributesAdapter.Persist(bpmnDataObject);
            // Nothing reaches the process yet; AddElementsToProcess picks the object up from the
            // collection.
            persistedFlowElement.DataObject = xpdlDataObject;
        }

        public void AddElementsToProcess(IProcess xpdlProcess, XpdlPersistedFlowElementCollection persistedFlowElements)
        {
            // Returning early on a null or empty collection keeps the process from gaining an
            // empty DataObjects container.
            if (persistedFlowElements == null ||
                persistedFlowElements.DataObjects == null ||
                persistedFlowElements.DataObjects.Count == 0)
            {
                return;
            }

            if (xpdlProcess.DataObjects == null)
            {
                xpdlProcess.DataObjects = new DataObjects();
            }

            // AddRange appends, so data objects already in the process are kept.
            xpdlProcess.DataObjects.DataObject.AddRange(persistedFlowElements.DataObjects);

            // no data associations to add
        }

        public List<FlowElement> LoadConcreteFlowElements(Guid diagramId,
                                                          XpdlPersistedFlowElementCollection xpdlElements,
                                                          FlowElementAdapter flowElementAdapter)
        {
            // Produces one BPMN element per stored XPDL data object, in the same order.
            return xpdlElements.DataObjects.ConvertAll(dataObject => LoadDataObject(diagramId, dataObject));
        }

        public void AssociateElements(List<FlowElement> flowElements)
        {
            // no data associations in BPMN Data Objects
        }

        private FlowElement LoadDataObject(Guid diagramId, DataObject xpdlDataObject)
        {
            var bpmnDataObject = new ContainerDataObject();
            bpmnDataObject.Id = _elementIdAdapter.GetId(xpdlDataObject.Id);
            bpmnDataObject.DisplayName = xpdlDataObject.Name;

            // A null or empty State creates no DataState.
            if (!string.IsNullOrEmpty(xpdlDataObject.State))
            {
                bpmnDataObject.DataState = new DataState();
                bpmnDataObject.DataState.DisplayName = xpdlDataObject.State;
            }

            if (xpdlDataObject.Object != null &&
                xpdlDataObject.Object.Documentation != null)
            {
                bpmnDataObject.Documentation = xpdlDataObject.Object.Documentation.Value;
            }

            // Graphics are restored into the element's GraphicalProperties, with
            // DefaultGraphicalProperties passed alongside. Without NodeGraphicsInfos they stay as
            // the constructor left them.
            if (xpdlDataObject.NodeGraphicsInfos != null)
            {
                _elementGraphicsInfoAdapter.Load(bpmnDataObject.GraphicalProperties,
                                                 xpdlDataObject.NodeGraphicsInfos,
                                                 bpmnDataObject.DefaultGraphicalProperties,
                                                 false);
            }

            // Without a DataField, IsCollection keeps its default value.
            if (xpdlDataObject.DataField != null)
            {
                bpmnDataObject.IsCollection = xpdlDataObject.DataField.IsArray;
            }

            // Extended attributes are applied last, after every other property is set, and they
            // receive the diagram id.
            _extendedAttributesAdapter.Load(diagramId, bpmnDataObject, xpdlDataObject.ExtendedAttributes);
            return bpmnDataObject;
        }
    }
}
