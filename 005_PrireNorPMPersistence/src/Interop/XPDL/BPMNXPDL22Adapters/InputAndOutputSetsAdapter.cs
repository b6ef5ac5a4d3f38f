/*
 * Converts the input and output sets of a BPMN model to and from their XPDL 2.2 form. Saving walks
 * each BPMN set and writes one XPDL Input or Output per data input or output, keyed only by the
 * element's Id as text. Loading goes the other way: each ArtifactId is looked up among the
 * already-read XPDL data inputs, outputs and associations. Only entries that resolve to both a
 * data element and an association are rebuilt, through the two injected adapters, into BPMN data
 * inputs or outputs with their associations. Activities receive whole sets in their
 * IoSpecification, while throw and catch events hold a single set.
 */
using System;
using System.Collections.Generic;
using PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.FlowNodes.Interfaces;
using XPDLBO = PrireNor.PM.BusinessEntities.XPDL22;
using BO = PrireNor.PM.BusinessEntities.BPMN20;
using CommonBO = PrireNor.PM.BusinessEntities.Common;

namespace PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters
{
    /// <summary>
    /// Holds no state beyond the two adapters; each load or persist call writes its results
    /// straight into the activity or event passed in.
    /// </summary>
    internal class InputAndOutputSetsAdapter
    {
        /// <summary>
        /// Turns XPDL data inputs and outputs into BPMN ones during loading; the persist methods do
        /// not use it.
        /// </summary>
        private readonly DataInputOutputsAdapter _dataInputOutputsAdapter;
        /// <summary>
        /// Builds BPMN data associations from XPDL ones during loading; the load methods then link
        /// each one to its data element.
        /// </summary>
        private readonly DataAssociationAdapter _dataAssociationAdapter;

        /// <summary>
        /// Neither adapter is checked for null; each is first dereferenced only when a load finds
        /// an input or output that has a matching association.
        /// </summary>
        public InputAndOutputSetsAdapter(DataInputOutputsAdapter dataInputOutputsAdapter, DataAssociationAdapter dataAssociationAdapter)
        {
            _dataInputOutputsAdapter = dataInputOutputsAdapter;
            _dataAssociationAdapter = dataAssociationAdapter;
        }
        
        #region persist

        /// <summary>
        /// Writes only the Id of each data input, as its string form, so names and other attributes
        /// are not carried into the XPDL Input. A set with no data inputs yields an XPDL set with
        /// an empty Inputs list, not null.
        /// </summary>
        private XPDLBO::InputSet PersistInputSet(BO::InputSet inputSet)
        {
            var xpdlInputSet = new XPDLBO::InputSet { Inputs = new List<XPDLBO::Input>() };
            foreach(var dataInput in inputSet.DataInputs)
            {
                var xpdlInput = new XPDLBO::Input {ArtifactId = dataInput.Id.ToString()};
                xpdlInputSet.Inputs.Add(xpdlInput);
            }
            return xpdlInputSet;
        }

        /// <summary>
        /// A null collection gives an empty list rather than null, so the caller can assign the
        /// result directly to Items. Sets are written in collection order.
        /// </summary>
        private List<XPDLBO::InputSet> PersistInputSets(CommonBO::ElementCollection<BO::InputSet> inputSets)
        {
            var xpdlInputSets = new List<XPDLBO::InputSet>();
            if(inputSets != null)
            {
                foreach(var inputSet in inputSets)
                {
                    var xpdlInputSet = PersistInputSet(inputSet);
                    if(xpdlInputSet != null)
                    {
                        xpdlInputSets.Add(xpdlInputSet);
                    }
                }                
            }
            return xpdlInputSets;
        }

        /// <summary>
        /// Mirrors PersistInputSet, but the XPDL list property here is Output, singular.
        /// </summary>
        private XPDLBO::OutputSet PersistOutputSet(BO::OutputSet outputSet)
        {
            var xpdlOutputSet = new XPDLBO::OutputSet { Output = new List<XPDLBO::Output>() };
            foreach (var dataOutput in outputSet.DataOutputs)
            {
                var xpdlOutput = new XPDLBO::Output { ArtifactId = dataOutput.Id.ToString() };
                xpdlOutputSet.Output.Add(xpdlOutput);
            }
            return xpdlOutputSet;
        }

        private List<XPDLBO::OutputSet> PersistOutputSets(CommonBO::ElementCollection<BO::OutputSet> outputSets)
        {
            var xpdlOutputSets = new List<XPDLBO::OutputSet>();
            if (outputSets != null)
            {
                foreach (var outputSet in outputSets)
                {
                    var xpdlOutputSet = PersistOutputSet(outputSet);
                    if (xpdlOutputSet != null)
                    {
                        xpdlOutputSets.Add(xpdlOutputSet);
                    }
                }
            }
            return xpdlOutputSets;
        }

        /// <summary>
        /// Replaces any InputSets and OutputSets already on the activity with fresh containers.
        /// Both are always created, so an I/O specification with no sets still produces non-null
        /// Items lists that are empty.
        /// </summary>
        public void Persist(BO::InputOutputSpecification ioSpecification, XPDLBO::Activity xpdlActivity) 
        {
            xpdlActivity.InputSets = new XPDLBO::InputSets();
            xpdlActivity.InputSets.Items = PersistInputSets(ioSpecification.InputSets);

            xpdlActivity.OutputSets = new XPDLBO::OutputSets();
            xpdlActivity.OutputSets.Items = PersistOutputSets(ioSpecification.OutputSets);
        }

        /// <summary>
        /// Builds a new InputSets container holding only this set, discarding any sets the activity
        /// already had. Items is used as the InputSets constructor leaves it.
        /// </summary>
        public void Persist(BO::InputSet inputSet, XPDLBO::Activity xpdlActivity)
        {
            var xpdInputSet = PersistInputSet(inputSet);
            xpdlActivity.InputSets = new XPDLBO::InputSets();
             if (xpdInputSet != null)
             {
                 xpdlActivity.InputSets.Items.Add(xpdInputSet);
             }
        }

        /// <summary>
        /// Output counterpart of the single-set overload: the activity's OutputSets is replaced by
        /// a container holding just this set.
        /// </summary>
        public void Persist(BO::OutputSet outputSet, XPDLBO::Activity xpdlActivity)
        {
            var xpdlOutputSet = PersistOutputSet(outputSet);
            xpdlActivity.OutputSets = new XPDLBO::OutputSets();
            if (xpdlOutputSet != null)
            {
                xpdlActivity.OutputSets.Items.Add(xpdlOutputSet);
            }
        }

        #endregion

        #region load

        /// <summary>
        /// Inputs are loaded before outputs. Both steps may create the activity's IoSpecification,
        /// and whichever step needs it first creates it.
        /// </summary>
        public void LoadInputAndOutputSets(XPDLBO::Activity xpdlActivity, XpdlPersistedActivityCollection allElements, BO::Activity bpmnActivity)
        {
            LoadInputSets(xpdlActivity, allElements, bpmnActivity);
            LoadOutputSets(xpdlActivity, allElements, bpmnActivity);
        }

        /// <summary>
        /// One BPMN InputSet is added for every XPDL input set, even if none of its inputs resolve.
        /// An input is kept only when its ArtifactId names a known data input and some association
        /// points To that input; otherwise it is dropped without error. Example: ArtifactId "a1"
        /// matches data input "a1" and an association with To "a1" exists. The data input then goes
        /// into the set and the IoSpecification, and an input association targeting it is added to
        /// the activity.
        /// </summary>
        public void LoadInputSets(XPDLBO::Activity xpdlActivity, XpdlPersistedActivityCollection allElements, BO::Activity bpmnActivity)
        {
            if (xpdlActivity.InputSets != null && xpdlActivity.InputSets.Items != null)
            {
                foreach (var xpdlInputSet in xpdlActivity.InputSets.Items)
                {
                    var inputSet = new BO::InputSet();
                    if (xpdlInputSet.Inputs != null)
                    {
                        foreach (var xpdlInput in xpdlInputSet.Inputs)
                        {
                            // Null or empty ArtifactIds are skipped before any lookup.
                            if (!String.IsNullOrEmpty(xpdlInput.ArtifactId))
                            {
                                // Find returns the first data input whose Id equals the ArtifactId
                                // under a case-sensitive String.Compare, or null if none does.
                                var xpdlDataInput = allElements.XpdlDataInputs.Find(item => String.Compare(item.Id, xpdlInput.ArtifactId) == 0);
                                if (xpdlDataInput != null)
                                {
                                    // Only the first association whose To is this data input is
                                    // used; further associations to the same input are ignored.
                                    var xpdlDataAssociation = allElements.XpdlDataAssociations.Find(da => String.Compare(da.To, xpdlDataInput.Id) == 0);
                                    if (xpdlDataAssociation != null)
                                    {
                                        var bpmnDataInput = _dataInputOutputsAdapter.LoadDataInput(xpdlDataInput);
                                        inputSet.DataInputs.Add(bpmnDataInput);
                                        // The IoSpecification is created on demand here and again
                                        // after the loop, so it exists whether or not any input
                                        // resolved.
                                        if (bpmnActivity.IoSpecification == null)
                                        {
                                            bpmnActivity.IoSpecification = new BO::InputOutputSpecification();
                                        }
                                        bpmnActivity.IoSpecification.DataInputs.Add(bpmnDataInput);
                                        var bpmnInputAssociation = _dataAssociationAdapter.LoadDataInputAssociation(xpdlDataAssociation);
                                        // The association's Target is the same BPMN data input
                                        // object placed in the set. This keeps the set, the
                                        // IoSpecification and the association pointing at one
                                        // instance.
                                        bpmnInputAssociation.Target = bpmnDataInput;
                                        bpmnActivity.DataInputAssociations.Add(bpmnInputAssociation);
                                    }
                                }
                            }
                        }
                    }
                    // Runs even for a set with no resolved inputs, so each XPDL set becomes a BPMN
                    // set, possibly empty.
                    if (bpmnActivity.IoSpecification == null)
                    {
                        bpmnActivity.IoSpecification = new BO::InputOutputSpecification();
                    }
                    bpmnActivity.IoSpecification.InputSets.Add(inputSet);
                }
            }
        }

        /// <summary>
        /// Same flow as LoadInputSets for outputs, except that the association is matched on its
        /// From end, because data leaves through the output. The loaded association gets the output
        /// as its Source.
        /// </summary>
        public void LoadOutputSets(XPDLBO::Activity xpdlActivity, XpdlPersistedActivityCollection allElements, BO::Activity bpmnActivity)
        {
            if (xpdlActivity.OutputSets != null && xpdlActivity.OutputSets.Items != null)
            {
                foreach (var xpdlOutputSet in xpdlActivity.OutputSets.Items)
                {
                    var outputSet = new BO::OutputSet();
                    if (xpdlOutputSet.Output != null)
                    {
                        foreach (var xpdlOutput in xpdlOutputSet.Output)
                        {
                            if (!String.IsNullOrEmpty(xpdlOutput.ArtifactId))
                            {
                                var xpdlDataOutput = allElements.XpdlDataOutputs.Find(item => String.Compare(item.Id, xpdlOutput.ArtifactId) == 0);
                                if (xpdlDataOutput != null)
                                {
                                    // Takes the first association whose From is this data output;
                                    // later ones are ignored.
                                    var xpdlDataAssociation = allElements.XpdlDataAssociations.Find(da => String.Compare(da.From, xpdlDataOutput.Id) == 0);
                                    if (xpdlDataAssociation != null)
                                    {
                                        var bpmnDataOutput = _dataInputOutputsAdapter.LoadDataOutput(xpdlDataOutput);
                                        outputSet.DataOutputs.Add(bpmnDataOutput);
                                        if (bpmnActivity.IoSpecification == null)
                                        {
                                            bpmnActivity.IoSpecification = new BO::InputOutputSpecification();
                                        }
                                        bpmnActivity.IoSpecification.DataOutputs.Add(bpmnDataOutput);
                                        var bpmnOutputAssociation = _dataAssociationAdapter.LoadDataOutputAssociation(xpdlDataAssociation);
                                        // Links the association to the same data output instance
                                        // added to the set and the IoSpecification.
                                        bpmnOutputAssociation.Source = bpmnDataOutput;
                                        bpmnActivity.DataOutputAssociations.Add(bpmnOutputAssociation);
                                    }
                                }
                            }
                        }
                    }
                    if (bpmnActivity.IoSpecification == null)
                    {
                        bpmnActivity.IoSpecification = new BO::InputOutputSpecification();
                    }
                    bpmnActivity.IoSpecification.OutputSets.Add(outputSet);
                }
            }
        }

        /// <summary>
        /// Throw-event version for input sets: data inputs and associations go directly onto the
        /// event rather than into an IoSpecification. Data inputs from every XPDL set accumulate on
        /// the event, but the event keeps only one InputSet.
        /// </summary>
        public void LoadInputSets(XPDLBO::Activity xpdlActivity, XpdlPersistedActivityCollection allElements, BO::ThrowEvent bpmnThrowEvent)
        {
            if (xpdlActivity.InputSets != null && xpdlActivity.InputSets.Items != null)
            {
                foreach (var xpdlInputSet in xpdlActivity.InputSets.Items)
                {
                    var inputSet = new BO::InputSet();
                    if (xpdlInputSet.Inputs != null)
                    {
                        foreach (var xpdlInput in xpdlInputSet.Inputs)
                        {
                            if (!String.IsNullOrEmpty(xpdlInput.ArtifactId))
                            {
                                var xpdlDataInput = allElements.XpdlDataInputs.Find(item => String.Compare(item.Id, xpdlInput.ArtifactId) == 0);
                                if (xpdlDataInput != null)
                                {
                                    // As for activities, the association is matched on its To end.
                                    var xpdlDataAssociation = allElements.XpdlDataAssociations.Find(da => String.Compare(da.To, xpdlDataInput.Id) == 0);
                                    if (xpdlDataAssociation != null)
                                    {
                                        var bpmnDataInput = _dataInputOutputsAdapter.LoadDataInput(xpdlDataInput);
                                        inputSet.DataInputs.Add(bpmnDataInput);
                                        bpmnThrowEvent.DataInputs.Add(bpmnDataInput);
                                        var bpmnInputAssociation = _dataAssociationAdapter.LoadDataInputAssociation(xpdlDataAssociation);
                                        bpmnInputAssociation.Target = bpmnDataInput;
                                        bpmnThrowEvent.DataInputAssociations.Add(bpmnInputAssociation);
                                    }
                                }
                            }
                        }
                    }
                    // Assigned on each pass, so with several XPDL sets only the last one in Items
                    // remains. An empty Items list leaves InputSet unchanged.
                    bpmnThrowEvent.InputSet = inputSet;
                }
            }
        }

        /// <summary>
        /// Catch-event counterpart: data outputs and output associations go onto the event itself.
        /// Outputs are matched to associations on their From end, and each association gets the
        /// loaded output as its Source.
        /// </summary>
        public void LoadOutputSets(XPDLBO::Activity xpdlActivity, XpdlPersistedActivityCollection allElements, BO::CatchEvent bpmnCatchEvent)
        {
            if (xpdlActivity.OutputSets != null && xpdlActivity.OutputSets.Items != null)
            {
                foreach (var xpdlOutputSet in xpdlActivity.OutputSets.Items)
                {
                    var outputSet = new BO::OutputSet();
                    if (xpdlOutputSet.Output != null)
                    {
                        foreach (var xpdlOutput in xpdlOutputSet.Output)
                        {
                            if (!String.IsNullOrEmpty(xpdlOutput.ArtifactId))
                            {
                                var xpdlDataOutput = allElements.XpdlDataOutputs.Find(item => String.Compare(item.Id, xpdlOutput.ArtifactId) == 0);
                                if (xpdlDataOutput != null)
                                {
                                    // Matched on From, as in the activity version; only the first
                                    // match is used.
                                    var xpdlDataAssociation = allElements.XpdlDataAssociations.Find(da => String.Compare(da.From, xpdlDataOutput.Id) == 0);
                                    if (xpdlDataAssociation != null)
                                    {
                                        var bpmnDataOutput = _dataInputOutputsAdapter.LoadDataOutput(xpdlDataOutput);
                                        outputSet.DataOutputs.Add(bpmnDataOutput);
                                        bpmnCatchEvent.DataOutputs.Add(bpmnDataOutput);
                                        var bpmnOutputAssociation = _dataAssociationAdapter.LoadDataOutputAssociation(xpdlDataAssociation);
                                        bpmnOutputAssociation.Source = bpmnDataOutput;
                                        bpmnCatchEvent.DataOutputAssociations.Add(bpmnOutputAssociation);
                                    }
                                }
                            }
                        }
                    }
                    // Replaced on each pass, so only the last XPDL output set is kept, while the
                    // data outputs from every set stay on the event.
                    bpmnCatchEvent.OutputSet = outputSet;
                }
            }
        }

        #endregion
    }
}
