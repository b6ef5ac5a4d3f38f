using System;
using System.Collections.Generic;
using System.Xml;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.XPDL22;
using PrireNor.PM.Resources;
using BPMN20 = PrireNor.PM.BusinessEntities.BPMN20;
using DataStoreReference = PrireNor.PM.BusinessEntities.XPDL22.DataStoreReference;
using BpmnCollaboration = PrireNor.PM.BusinessEntities.BPMN20.Collaboration;
using BpsProcess = PrireNor.PM.BusinessEntities.BPMN20.Process;
using XpdlPool = PrireNor.PM.BusinessEntities.XPDL22.Pool;
using PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.Interfaces;
using PrireNor.Commons;

namespace PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements
{
    /// <summary>
    /// Converts BPMN data store references to XPDL and back, and links loaded references to their
    /// data stores.
    /// </summary>
    internal class DataStoreReferenceAdapter : IConcreteFlowElementAdapter
    {
        #region Private Properties
        private readonly ExtendedAttributesAdapter _extendedAttributesAdapter;
        private readonly ElementIdAdapter          _elementIdAdapter;
        private readonly ElementGraphicsInfoAdapter _elementGraphicsInfoAdapter;
        #endregion

        #region Constructors
        public DataStoreReferenceAdapter(ElementIdAdapter elementIdAdapter,
                                         ElementGraphicsInfoAdapter elementGraphicsInfoAdapter,
                                         ExtendedAttributesAdapter extendedAttributesAdapter)
        {
            this._elementIdAdapter = elementIdAdapter;
            this._elementGraphicsInfoAdapter = elementGraphicsInfoAdapter;
            this._extendedAttributesAdapter = extendedAttributesAdapter;
        }
        #endregion

        #region IConcreteFlowElementAdapter Members
        /// <summary>
        /// Persist data for concrete flow element data store reference.
        /// </summary>
        /// <param name="bpmnFlowElement">The source Bpmn flow element.</param>
        /// <param name="persistedFlowElement">Intermetiate object persisted to store Xpdl information.</param>
        /// <param name="flowElementAdapter">Parent flow element adapter.</param>
        public void PersistConcreteFlowElementProperties(FlowElement bpmnFlowElement, XpdlPersistedFlowElement persistedFlowElement, FlowElementAdapter flowElementAdapter)
        {
            var dataStoreReference = UtilCommon.CastTo<BPMN20.DataStoreReference>(bpmnFlowElement);
            var xpdlDataStoreReference = new DataStoreReference();
            xpdlDataStoreReference.Id = dataStoreReference.Id.ToString();
            // Without a data store, the reference is recorded with no data store ref and no state.
            if (dataStoreReference.DataStore != null)
            {
                xpdlDataStoreReference.DataStoreRef = dataStoreReference.DataStore.Id.ToString();
                // A state is written only when the data store has one.
                if (dataStoreReference.DataStore.DataState != null)
                {
                    xpdlDataStoreReference.State = dataStoreReference.DataStore.DataState.DisplayName;
                }
            }

            xpdlDataStoreReference.NodeGraphicsInfos = new NodeGraphicsInfos();
            xpdlDataStoreReference.NodeGraphicsInfos.NodeGraphicsInfo.Add(this._elementGraphicsInfoAdapter.Persist(dataStoreReference));

            xpdlDataStoreReference.ExtendedAttributes = this._extendedAttributesAdapter.Persist(dataStoreReference);

            persistedFlowElement.DataStoreReference = xpdlDataStoreReference;
        }

        /// <summary>
        /// Adds to process the information related to a data store reference item.
        /// </summary>
        /// <param name="xpdlProcess">Xml process item.</param>
        /// <param name="persistedFlowElements">Intermetiate object persisted to store Xpdl information.</param>
        public void AddElementsToProcess(IProcess xpdlProcess, XpdlPersistedFlowElementCollection persistedFlowElements)
        {
            // Nothing is added when there are no references, so an empty DataStoreReferences
            // container is never created.
            if (persistedFlowElements == null || persistedFlowElements.DataStoreReferences == null || persistedFlowElements.DataStoreReferences.Count == 0)
            {
                return;
            }

            // The container is created on first use and then reused, so elements from several
            // calls are appended together.
            if (xpdlProcess.DataStoreReferences == null)
            {
                xpdlProcess.DataStoreReferences = new DataStoreReferences();
            }

            xpdlProcess.DataStoreReferences.DataStoreReference.AddRange(persistedFlowElements.DataStoreReferences);
        }

        /// <summary>
        /// Load concrete flow element information
        /// </summary>
        /// <param name="diagramId">The Diagram Id reference.</param>
        /// <param name="xpdlElements">The intermediate object which stores the XPDL Data Store references read.</param>
        /// <param name="flowElementAdapter">The parent XpdlAdapter instance.</param>
        public List<FlowElement> LoadConcreteFlowElements(Guid diagramId, XpdlPersistedFlowElementCollection xpdlElements, FlowElementAdapter flowElementAdapter)
        {
            // The result contains one loaded element per XPDL reference, in the same order.
            return xpdlElements.DataStoreReferences.ConvertAll<FlowElement>(dataStoreReference => LoadDataStoreReference(diagramId, dataStoreReference));
        }

        /// <summary>
        /// Associates flow elements.
        /// </summary>
        /// <param name="flowElements">Elements to associate.</param>
        public void AssociateElements(List<FlowElement> flowElements)
        {
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Loads the provided Xml data store reference item.
        /// </summary>
        /// <param name="diagramId">The Diagram Id reference.</param>
        /// <param name="xpdlDataStore">The Xpdl data store reference element read from xml</param>
        private FlowElement LoadDataStoreReference(Guid diagramId, DataStoreReference xpdlDataStore)
        {
            var dataStoreReference = new BPMN20.DataStoreReference();

            dataStoreReference.Id = this._elementIdAdapter.GetId(xpdlDataStore.Id);
            // The data store id is kept as a qualified name and resolved later by
            // AssociateDataStoreReferences, once all elements have been loaded.
            dataStoreReference.DataStoreRef = new XmlQualifiedName(xpdlDataStore.DataStoreRef);
            // A DataState is always created, and its DisplayName may be null when the XPDL
            // reference had no state.
            dataStoreReference.DataState = new BPMN20.DataState();
            dataStoreReference.DataState.DisplayName = xpdlDataStore.State;

            this._elementGraphicsInfoAdapter.Load(dataStoreReference.GraphicalProperties, xpdlDataStore.NodeGraphicsInfos, dataStoreReference.DefaultGraphicalProperties);

            this._extendedAttributesAdapter.Load(diagramId, dataStoreReference, xpdlDataStore.ExtendedAttributes);

            return dataStoreReference;
        }

        /// <summary>
        /// Load associated data store references.
        /// </summary>
        /// <param name="graphicalElements">List of graphical elements to set the data.</param>
        public void AssociateDataStoreReferences(List<GraphicalElementBase> graphicalElements)
        {             
            // Only references are picked here, and each one is then matched against all of the
            // graphical elements.
            var dataStoreReferences = graphicalElements.FindAll(delegate(GraphicalElementBase element)
            {
                return element.ElementType == ElementType.DataStoreReference;
            });

            GraphicalElementBase dataStoreReferenceFound;
            BPMN20.DataStore dataStore;
            foreach (BPMN20.DataStoreReference dataStoreReference in dataStoreReferences)
            {
                dataStoreReferenceFound = null;
                if (dataStoreReference.DataStoreRef != null
                    && !string.IsNullOrEmpty(dataStoreReference.DataStoreRef.Name))
                {
                    // The reference is matched to the element whose id, in string form, equals the
                    // stored data store name.
                    dataStoreReferenceFound = graphicalElements.Find(element => element.Id.ToString() == dataStoreReference.DataStoreRef.Name);
                }

                if (dataStoreReferenceFound != null)
                {
                    // The matched element must be a DataStore, because the cast throws if it is
                    // not.
                    dataStore = (BPMN20.DataStore)dataStoreReferenceFound;
                    // The reference's state is copied onto the data store, so the last reference
                    // processed decides the state of a data store shared by several references.
                    dataStore.DataState = dataStoreReference.DataState;
                    dataStoreReference.DataStore = dataStore;
                }
            }
        }
        #endregion
    }
}
