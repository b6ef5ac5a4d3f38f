/*
 * Sorts persisted flow element results into one list per XPDL kind (data objects, data store
 * references and transitions), plus a wrapper of activity entries. Each XpdlPersistedFlowElement
 * may fill several of its properties, and every non-null one lands in its matching list, so
 * adapters such as the data store reference adapter can later add a whole kind to a process at
 * once.
 */
using System.Collections.Generic;
using PrireNor.PM.BusinessEntities.XPDL22;
using PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.FlowNodes.Interfaces;

namespace PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.Interfaces
{
    internal class XpdlPersistedFlowElementCollection
    {
        #region Properties
        public XpdlPersistedActivityCollection ActivityElements { get; set; }
        public List<DataObject> DataObjects { get; private set; }
        public List<DataStoreReference> DataStoreReferences { get; private set; }
        public List<Transition> Transitions { get; private set; } 
        #endregion

        #region Constructors
        /// <summary>
        /// This constructor leaves ActivityElements null until AddElements runs or it is set from
        /// outside.
        /// </summary>
        public XpdlPersistedFlowElementCollection()
        {
            this.DataObjects = new List<DataObject>();
            this.DataStoreReferences = new List<DataStoreReference>();
            this.Transitions = new List<Transition>();            
        }

        public XpdlPersistedFlowElementCollection(List<XpdlPersistedFlowElement> elements)
        {
            this.DataObjects = new List<DataObject>();
            this.DataStoreReferences = new List<DataStoreReference>();
            this.Transitions = new List<Transition>();

            this.AddElements(elements); 
        }     
        #endregion

        #region Methods
        public DataObject GetDataObjectById(string id)
        {
            return null;
        }

        /// <summary>
        /// Adds the elements to the process item.
        /// </summary>
        /// <param name="elements">Items to add.</param>
        public void AddElements(List<XpdlPersistedFlowElement> elements)
        {
            var activityElements = new List<XpdlPersistedActivity>();

            // A null elements list throws when enumerated; an empty one leaves the three lists
            // unchanged and sets an empty activity wrapper.
            foreach (XpdlPersistedFlowElement element in elements)
            {
                if (element.ActivityElements != null)
                {
                    activityElements.Add(element.ActivityElements);
                }

                if (element.DataObject != null)
                {
                    this.DataObjects.Add(element.DataObject);
                }

                if (element.DataStoreReference != null)
                {
                    this.DataStoreReferences.Add(element.DataStoreReference);
                }

                if (element.Transition != null)
                {
                    this.Transitions.Add(element.Transition);
                }
            }

            // Unlike the other lists, which grow across calls, the activity wrapper is replaced,
            // so a second call drops the activities gathered by the first.
            this.ActivityElements = new XpdlPersistedActivityCollection(activityElements);
        } 

        #endregion
    }
}
