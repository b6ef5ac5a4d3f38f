/*
 * Holds the XPDL activity entries produced while persisting flow elements. The parameterless
 * constructor starts with an empty list, while the other keeps the caller's list instance itself,
 * so later changes through either reference are shared.
 */
using System.Collections.Generic;

namespace PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.FlowNodes.Interfaces
{
    internal class XpdlPersistedActivityCollection
    {
        #region Properties
        public List<XpdlPersistedActivity> ActivityElements { get; private set; }
        #endregion

        #region Constructors
        public XpdlPersistedActivityCollection()
        {
            this.ActivityElements = new List<XpdlPersistedActivity>();
        }

        public XpdlPersistedActivityCollection(List<XpdlPersistedActivity> elements)
        {
            this.ActivityElements = elements;
        } 
        #endregion
    }
}
