/*
 * Converts BPMN subprocesses to XPDL 2.2 and back, storing the subprocess body as an ActivitySet
 * and the activity itself as a BlockActivity that points at that set by Id. On persist,
 * PersistConcreteActivityProperties builds the set, hands it to the caller's ActivitySets list,
 * then builds the block activity from it and sets the transaction flag and node graphics. On load,
 * LoadConcreteActivity finds the set whose Id matches the block's ActivitySetId and picks the
 * subprocess class from the transaction and ad-hoc flags. It then rebuilds the children through
 * FlowElementAdapter and the artifacts through ArtifactAdapter.
 */
using PrireNor.Commons;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Util;
using PrireNor.PM.BusinessEntities.XPDL22;
using PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.FlowNodes.Activities.Interfaces;
using PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.FlowNodes.Interfaces;
using PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.Interfaces;
using System;
using System.Collections.Generic;
using BPMN20 = PrireNor.PM.BusinessEntities.BPMN20;
using XPDL22 = PrireNor.PM.BusinessEntities.XPDL22;
using BlockActivity = PrireNor.PM.BusinessEntities.XPDL.BlockActivity;
using BlockActivityView = PrireNor.PM.BusinessEntities.XPDL.BlockActivityView;

namespace PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.FlowNodes.Activities
{
    internal class SubProcessAdapter : IConcreteActivityAdapter
    {
        /// <summary>
        /// The graphics adapter handles node geometry in both directions, the artifact adapter
        /// handles associations and artifacts, and the id adapter turns a stored set Id back into
        /// an element Id on load.
        /// </summary>
        private readonly ElementGraphicsInfoAdapter _elementGraphicsInfoAdapter;
        private readonly ArtifactAdapter _artifactAdapter;
        private readonly ElementIdAdapter _elementIdAdapter;

        public SubProcessAdapter(ElementGraphicsInfoAdapter elementGraphicsInfoAdapter,
            ArtifactAdapter artifactAdapter, ElementIdAdapter elementIdAdapter)
        {
            _elementGraphicsInfoAdapter = elementGraphicsInfoAdapter;
            _artifactAdapter = artifactAdapter;
            _elementIdAdapter = elementIdAdapter;
        }

        public void PersistConcreteActivityProperties(BPMN20.Activity bpmnActivity,
            XpdlPersistedActivity persistedActivity, FlowElementAdapter flowElementAdapter)
        {
            var bpmnSubprocess =
                PrireNor.Commons.UtilCommon.CastTo<SubProcess>(bpmnActivity);

            var xpdlActivity = persistedActivity.XpdlActivity;

            // Creating the ActivitySet and its block activity
            ActivitySet activitySet =
                PersistActivitySet(bpmnSubprocess, persistedActivity.ActivitySets, persistedActivity.XpdlDataInputs,
                    persistedActivity.XpdlDataOutputs, flowElementAdapter);

            // The caller's list gets this set only after PersistActivitySet has returned, so any
            // set added to the same list while the children were persisted comes before it.
            persistedActivity.ActivitySets.Add(activitySet);

            // The block activity keeps only the set's Id, so the set must already carry the Id
            // that the loader will search for.
            BlockActivity blockActivity = PersistsBlockActivity(bpmnSubprocess, activitySet);

            xpdlActivity.ActivityItem = blockActivity;

            // Only the ad-hoc and transaction types touch IsATransaction; any other subprocess
            // type leaves whatever value the activity already had.
            switch (bpmnSubprocess.SubProcessType)
            {
                case SubProcessType.AdHocSubProcess:

                    xpdlActivity.IsATransaction = false;
                    break;

                case SubProcessType.TransactionSubProcess:

                    xpdlActivity.IsATransaction = true;
                    break;
            }

            // Replaces any existing graphics infos with a single entry for this node.
            xpdlActivity.NodeGraphicsInfos = new NodeGraphicsInfos();
            xpdlActivity.NodeGraphicsInfos.NodeGraphicsInfo.Add(_elementGraphicsInfoAdapter.Persist(bpmnSubprocess));
        }

        private ActivitySet PersistActivitySet(SubProcess subProcess, List<ActivitySet> activitySets,
            List<DataInputOutput> xpdlDataInputs,
            List<DataInputOutput> xpdlDataOutputs, FlowElementAdapter flowElementAdapter)
        {
            var xpdlActivitySet = new ActivitySet();
            // The subprocess Id becomes the set Id and later the block's ActivitySetId; for
            // example, Id G gives set Id "G", and the loader finds this set by matching "G".
            xpdlActivitySet.Id = subProcess.Id.ToString();
            xpdlActivitySet.Name = subProcess.DisplayName;
            // The loader reads this flag, not a subprocess type, to decide whether to build an
            // AdHocSubProcess.
            xpdlActivitySet.AdHoc = subProcess.SubProcessType == SubProcessType.AdHocSubProcess;
            xpdlActivitySet.TriggeredByEvent = subProcess.TriggeredByEvent;
            xpdlActivitySet.Activities = new XPDL22.Activities();
            xpdlActivitySet.Transitions = new Transitions();

            if (subProcess.SubProcessType == SubProcessType.AdHocSubProcess)
            {
                // The cast depends on the ad-hoc type implying an AdHocSubProcess instance.
                var adHocSubProcess = UtilCommon.CastTo<AdHocSubProcess>(subProcess);
                // Parallel maps to Parallel and any other ordering maps to Sequential, which
                // matches the else branch in the loader.
                xpdlActivitySet.AdHocOrdering = adHocSubProcess.Ordering == AdHocOrdering.Parallel
                    ? ActivitySetAdHocOrdering.Parallel
                    : ActivitySetAdHocOrdering.Sequential;

                // With no completion condition the set's value stays unset, and the loader treats
                // a null or empty value as no condition; a stored value comes back as a
                // one-element Text array.
                if (adHocSubProcess.CompletionCondition != null)
                {
                    xpdlActivitySet.AdHocCompletionCondition =
                        adHocSubProcess.CompletionCondition.Text.AppendArray();
                }
            }

            // Persists the subprocess's own children and then adds them to this set, which plays
            // the role a process would for top-level elements.
            XpdlPersistedFlowElementCollection allElements =
                flowElementAdapter.PersistList(subProcess);

            flowElementAdapter.AddElementsToProcess(xpdlActivitySet, allElements, activitySets, xpdlDataInputs,
                xpdlDataOutputs);

            List<PrireNor.PM.BusinessEntities.XPDL22.Association> copyOfAssociations = new List<PrireNor.PM.BusinessEntities.XPDL22.Association>();
            List<XPDL22.Artifact> copyOfArtifacts = new List<XPDL22.Artifact>();

            // The artifact adapter fills the two fresh lists, which then become the set's
            // Associations and Artifacts; both wrappers are created even when empty, and the
            // loader reads them without null checks.
            _artifactAdapter.PersistList(subProcess.Artifacts, copyOfArtifacts, copyOfAssociations);
            xpdlActivitySet.Associations = new Associations();
            xpdlActivitySet.Associations.Association = copyOfAssociations;
            xpdlActivitySet.Artifacts = new Artifacts();
            xpdlActivitySet.Artifacts.Artifact = copyOfArtifacts;

            return xpdlActivitySet;
        }

        private BlockActivity PersistsBlockActivity(SubProcess subProcess, ActivitySet activitySet)
        {
            // View follows the Expanded graphical property, and ActivitySetId is the link back to
            // the set.
            var blockActivity = new BlockActivity
            {
                View =
                    subProcess.GraphicalProperties.Expanded
                        ? BlockActivityView.Expanded
                        : BlockActivityView.Collapsed,
                ActivitySetId = activitySet.Id,
            };
            return blockActivity;
        }


        public PrireNor.PM.BusinessEntities.BPMN20.Activity LoadConcreteActivity(
            XpdlPersistedActivity persistedActivity, XpdlPersistedActivityCollection allElements,
            FlowElementAdapter flowElementAdapter, Guid diagramId)
        {
            var subprocess = new SubProcess();
            // This is null when the activity item is anything other than a BlockActivity.
            var xpdlBlockActivity = persistedActivity.XpdlActivity.ActivityItem as BlockActivity;

            // When there are no sets, or the item is not a block activity, a plain SubProcess with
            // default values is returned.
            if (allElements.ActivitySets != null && xpdlBlockActivity != null)
            {
                // Matches the set Id as a string against the block's ActivitySetId, and the first
                // match wins; with no match, the same default SubProcess is returned.
                ActivitySet activitySet = allElements.ActivitySets.Find(
                    activity => (activity.Id.ToString()).CompareTo(xpdlBlockActivity.ActivitySetId) == 0);

                if (activitySet != null)
                {
                    if (persistedActivity.XpdlActivity.IsATransaction)
                    {
                        subprocess = new BPMN20.Transaction();
                    }

                    // This check runs after the transaction check and replaces the object, so a
                    // set flagged ad hoc loads as an AdHocSubProcess even when IsATransaction is
                    // true.
                    if (activitySet.AdHoc)
                    {
                        subprocess = new AdHocSubProcess();

                        if (activitySet.AdHocOrdering == ActivitySetAdHocOrdering.Parallel)
                        {
                            ((AdHocSubProcess)subprocess).Ordering = AdHocOrdering.Parallel;
                        }
                        else
                        {
                            ((AdHocSubProcess)subprocess).Ordering = AdHocOrdering.Sequential;
                        }
                        if (!string.IsNullOrEmpty(activitySet.AdHocCompletionCondition))
                        {
                            ((AdHocSubProcess)subprocess).CompletionCondition = new BPMN20.Expression
                            {
                                Text = new [] {activitySet.AdHocCompletionCondition},
                            };
                        }
                    }

                    // The shared properties are assigned only after the final class has been
                    // chosen, so they land on the object that is returned.
                    subprocess.Id = _elementIdAdapter.GetId(activitySet.Id);
                    subprocess.DisplayName = activitySet.Name;
                    subprocess.TriggeredByEvent = activitySet.TriggeredByEvent;

                    // A fresh collection is built from this set's own contents, so LoadElements
                    // sees only this subprocess's children.
                    XpdlPersistedFlowElementCollection allSubProcessElements =
                        new XpdlPersistedFlowElementCollection();

                    if (activitySet.DataObjects != null)
                    {
                        allSubProcessElements.DataObjects.AddRange(activitySet.DataObjects.DataObject);
                    }

                    if (activitySet.DataStoreReferences != null)
                    {
                        allSubProcessElements.DataStoreReferences.AddRange(
                            activitySet.DataStoreReferences.DataStoreReference);
                    }

                    if (activitySet.Transitions != null)
                    {
                        allSubProcessElements.Transitions.AddRange(activitySet.Transitions.Transition);
                    }

                    allSubProcessElements.ActivityElements = new XpdlPersistedActivityCollection();

                    if (activitySet.Activities != null)
                    {
                        allSubProcessElements.ActivityElements.XpdlActivities.AddRange(activitySet.Activities.Activity);
                    }

                    // Every activity set is passed on, so block activities among the children can
                    // find their own sets the same way this method does.
                    if (allElements.ActivitySets != null)
                    {
                        allSubProcessElements.ActivityElements.ActivitySets.AddRange(allElements.ActivitySets);
                    }


                    subprocess.FlowElements.AddRange(flowElementAdapter.LoadElements(diagramId, allSubProcessElements));
                    // Artifacts are loaded in three passes (associations, then groups, then the
                    // remaining artifacts), and both wrappers are assumed non-null.
                    subprocess.Artifacts.AddRange(_artifactAdapter.LoadList(activitySet.Associations.Association));
                    subprocess.Artifacts.AddRange(_artifactAdapter.LoadGroups(activitySet.Artifacts.Artifact));
                    subprocess.Artifacts.AddRange(_artifactAdapter.LoadList(activitySet.Artifacts.Artifact));
                    // This runs only after the flow elements and all artifacts are in place on the
                    // subprocess.
                    _artifactAdapter.SetAssociationSourceAndTarget(subprocess.GraphicalElements);

                    // Expanded must be set before the graphics load, which takes it as an
                    // argument.
                    subprocess.GraphicalProperties.Expanded =
                        xpdlBlockActivity.View == BlockActivityView.Expanded;
                    
                    subprocess.SetEventDefinitionType();


                    _elementGraphicsInfoAdapter.Load(subprocess.GraphicalProperties,
                        persistedActivity.XpdlActivity.NodeGraphicsInfos,
                        subprocess.DefaultGraphicalProperties, subprocess.GraphicalProperties.Expanded);
                }
            }
            return subprocess;
        }

        public void AssociateElements(List<FlowElement> flowElements)
        {

        }
    }
}
