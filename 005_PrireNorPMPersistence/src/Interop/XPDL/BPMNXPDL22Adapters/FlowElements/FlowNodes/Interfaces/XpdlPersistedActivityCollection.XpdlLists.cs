/*
 * Flattens a list of persisted activities into five combined lists: XPDL activities, activity
 * sets, data inputs, data outputs and data associations. Both constructors start with every list
 * empty. AddElements appends each element's pieces in input order, so callers can keep adding
 * batches.
 */
using System.Collections.Generic;

using PrireNor.Commons;
using PrireNor.PM.BusinessEntities.XPDL22;

namespace PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.FlowNodes.Interfaces
{
    internal class XpdlPersistedActivityCollection
    {
        public List<Activity> XpdlActivities { get; private set; }
        public List<ActivitySet> ActivitySets { get; private set; }
        public List<DataInputOutput> XpdlDataInputs { get; private set; }
        public List<DataInputOutput> XpdlDataOutputs { get; private set; }
        public List<DataAssociation> XpdlDataAssociations { get; private set; }

        public XpdlPersistedActivityCollection()
        {
            XpdlActivities = new List<Activity>();
            ActivitySets = new List<BusinessEntities.XPDL22.ActivitySet>();
            XpdlDataAssociations = new List<BusinessEntities.XPDL22.DataAssociation>();
            XpdlDataInputs = new List<DataInputOutput>();
            XpdlDataOutputs = new List<DataInputOutput>();
        }

        /// <summary>
        /// Equivalent to the empty constructor followed by one AddElements call.
        /// </summary>
        public XpdlPersistedActivityCollection(List<XpdlPersistedActivity> elements)
        {
            XpdlActivities = new List<Activity>();
            ActivitySets = new List<BusinessEntities.XPDL22.ActivitySet>();
            XpdlDataAssociations = new List<BusinessEntities.XPDL22.DataAssociation>();
            XpdlDataInputs = new List<DataInputOutput>();
            XpdlDataOutputs = new List<DataInputOutput>();
            AddElements(elements);
        }

        public void AddElements(List<XpdlPersistedActivity> elements)
        {
            foreach (XpdlPersistedActivity element in elements)
            {
                // An element without an XpdlActivity adds no activity but still contributes its
                // sets, associations, inputs and outputs.
                if (element.XpdlActivity != null)
                {
                    XpdlActivities.Add(element.XpdlActivity);
                }
                // List.AddRange throws ArgumentNullException for a null collection, so each
                // element's four lists must be non-null; duplicates across elements are kept.
                ActivitySets.AddRange(element.ActivitySets);
                XpdlDataAssociations.AddRange(element.XpdlDataAssociations);
                XpdlDataInputs.AddRange(element.XpdlDataInputs);
                XpdlDataOutputs.AddRange(element.XpdlDataOutputs);
            }
        }
    }
}
