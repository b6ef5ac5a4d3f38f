/*
 * Holds an XPDL Activity together with the activity sets, data inputs, data outputs and data
 * associations saved with it in XPDL. The constructor starts all four lists empty, so callers can
 * add to them without null checks. The setters are private, so no other class can swap a list for
 * a new one.
 */
using System.Collections.Generic;

using PrireNor.PM.BusinessEntities.XPDL22;

namespace PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.FlowNodes.Interfaces
{
    /// <summary>
    /// A class to gather input, output and association information
    /// that was saved in Xpdl
    /// </summary>
    class XpdlPersistedActivity
    {
        public Activity XpdlActivity { get; private set; }
        public List<ActivitySet> ActivitySets { get; private set; }
        public List<DataInputOutput> XpdlDataInputs { get; private set; }
        public List<DataInputOutput> XpdlDataOutputs { get; private set; }
        public List<DataAssociation> XpdlDataAssociations { get; private set; }

        public XpdlPersistedActivity(Activity xpdlActivity)
        {
            this.XpdlActivity = xpdlActivity;
            this.ActivitySets = new List<ActivitySet>();
            this.XpdlDataAssociations = new List<DataAssociation>();
            this.XpdlDataInputs = new List<DataInputOutput>();
            this.XpdlDataOutputs = new List<DataInputOutput>();
        }
    }
}
