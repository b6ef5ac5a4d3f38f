/*
 * Converts data stores between the BPMN 2.0 entity model and the XPDL 2.2 entity model, in both
 * directions. Persist builds an XPDL data store by copying capacity, the unlimited flag and the
 * display name, writing the id as a string, and wrapping the documentation text in a new Object
 * and Documentation pair. Load reverses this, turning the string id back into an element id
 * through the shared ElementIdAdapter. The list methods apply the single-item conversion to each
 * element and keep the input order.
 */
using System;
using System.Collections.Generic;
using PrireNor.PM.BusinessEntities.Common;
using BpmnDataStore = PrireNor.PM.BusinessEntities.BPMN20.DataStore;
using XpdlDataStore = PrireNor.PM.BusinessEntities.XPDL22.DataStore;

namespace PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters
{
    internal class DataStoreAdapter
    {
        /// <summary>
        /// Turns XPDL string ids back into BPMN ids; only Load uses it, because Persist just calls
        /// ToString on the id.
        /// </summary>
        private readonly ElementIdAdapter _elementIdAdapter;

        public DataStoreAdapter(ElementIdAdapter elementIdAdapter)
        {
            _elementIdAdapter = elementIdAdapter;
        }

        public List<XpdlDataStore> PersistList(ElementCollection<BpmnDataStore> dataStores)
        {
            return dataStores.ConvertAll<XpdlDataStore>(bpmnDataStore => this.Persist(bpmnDataStore));
        }

        public XpdlDataStore Persist(BpmnDataStore bpmnDataStore)
        {
            XpdlDataStore xpdlDataStore = new XpdlDataStore();
            xpdlDataStore.Capacity = bpmnDataStore.Capacity;
            xpdlDataStore.Id = bpmnDataStore.Id.ToString();
            xpdlDataStore.IsUnlimited = bpmnDataStore.IsUnlimited;
            xpdlDataStore.Name = bpmnDataStore.DisplayName;
            
            // The Object and Documentation wrappers are created even when the BPMN documentation
            // is null, so the XPDL side always carries a Documentation whose Value may be null.
            xpdlDataStore.Object = new PrireNor.PM.BusinessEntities.XPDL.Object();
            xpdlDataStore.Object.Documentation = new PrireNor.PM.BusinessEntities.XPDL.Documentation()
            {
                Value = bpmnDataStore.Documentation
            };

            return xpdlDataStore;
        }

        public ElementCollection<BpmnDataStore> LoadList(List<XpdlDataStore> dataStores)
        {
            ElementCollection<BpmnDataStore> bpmnDataStores = new ElementCollection<BpmnDataStore>();
            bpmnDataStores.AddRange(dataStores.ConvertAll<BpmnDataStore>(xpdlDataStore => this.Load(xpdlDataStore)));

            return bpmnDataStores;
        }

        public BpmnDataStore Load(XpdlDataStore xpdlDataStore)
        {
            BpmnDataStore bpmnDataStore = new BpmnDataStore();
            bpmnDataStore.Id = _elementIdAdapter.GetId(xpdlDataStore.Id);
            bpmnDataStore.Capacity = xpdlDataStore.Capacity;
            bpmnDataStore.IsUnlimited = xpdlDataStore.IsUnlimited;
            bpmnDataStore.DisplayName = xpdlDataStore.Name;
            
            // XPDL input may lack the Object or its Documentation; in that case the BPMN
            // Documentation keeps its default value.
            if (xpdlDataStore.Object != null && xpdlDataStore.Object.Documentation != null)
            {
                bpmnDataStore.Documentation = xpdlDataStore.Object.Documentation.Value;
            }

            return bpmnDataStore;
        }
    }
}
