/*
 * Converts a BPMN activity to an XPDL activity and back, handling the parts shared by every
 * activity kind and delegating the kind-specific parts. Persisting copies the compensation flag,
 * quantities and status, then loop properties, performers, input/output sets, data inputs/outputs
 * and data associations, and finally hands off to a concrete adapter chosen by the factory from
 * the BPMN activity type. Loading runs the other way: the concrete adapter chosen from the XPDL
 * activity item builds the BPMN object first, and the shared values, loop properties, input/output
 * sets and resource roles are then filled in on it. Performers are linked through the shared
 * resource list, by BPMN id when persisting and by resource Id when loading. AssociateElements is
 * a later pass over a full element list that strips the data associations the association adapter
 * reports as removable, together with their data inputs or outputs.
 */
using System;
using System.Collections.Generic;
using PrireNor.Commons;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Util;
using PrireNor.PM.BusinessEntities.XPDL22;
using PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.FlowNodes.Activities;
using PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.FlowNodes.Activities.Interfaces;
using PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.FlowNodes.Interfaces;
using PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.Util;

using Activity = PrireNor.PM.BusinessEntities.BPMN20.Activity;

namespace PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.FlowNodes
{
    using Resources = PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.Util.Resources;
    using Performer = PrireNor.PM.BusinessEntities.XPDL22.Performer;
    class ActivityAdapter : IConcreteFlowNodeAdapter
    {
        #region Attributes

        private readonly LoopPropertiesAdapter _loopPropertiesAdapter;

        private readonly InputAndOutputSetsAdapter _inputAndOutputSetsAdapter;

        private readonly DataInputOutputsAdapter _dataInputOutputsAdapter;

        private readonly DataAssociationAdapter _dataAssociationAdapter;
        
        private readonly TaskAdapter _taskAdapter;

        private readonly ConcreteActivityAdapterFactory _concreteActivityAdapterFactory;

        /// <summary>
        /// Resource list shared by persist and load to translate between BPMN resource roles and
        /// XPDL performers; a role or performer with no matching resource is skipped without error.
        /// </summary>
        private readonly Resources _resources;

        private readonly ElementIdAdapter _elementIdAdapter;

        #endregion


        public ActivityAdapter(
            LoopPropertiesAdapter loopPropertiesAdapter,
            InputAndOutputSetsAdapter inputAndOutputSetsAdapter,
            DataInputOutputsAdapter dataInputOutputsAdapter,
            DataAssociationAdapter dataAssociationAdapter,
            TaskAdapter taskAdapter,
            ConcreteActivityAdapterFactory concreteActivityAdapterFactory,
            Resources resources,
            ElementIdAdapter elementIdAdapter)
        {
            _loopPropertiesAdapter = loopPropertiesAdapter;
            _inputAndOutputSetsAdapter = inputAndOutputSetsAdapter;
            _dataInputOutputsAdapter = dataInputOutputsAdapter;
            _dataAssociationAdapter = dataAssociationAdapter;
            _taskAdapter = taskAdapter;
            _concreteActivityAdapterFactory = concreteActivityAdapterFactory;
            _resources = resources;
            _elementIdAdapter = elementIdAdapter;
        }

        #region IConcreteActivityAdapter Members

        /// <summary>
        /// The flow node must be a BPMN Activity for the CastTo call. Common data is written before
        /// the concrete adapter runs.
        /// </summary>
        public void PersistConcreteFlowNodeProperties(
            FlowNode bpmnFlowNode, 
            XpdlPersistedActivity persistedActivity,
            FlowElementAdapter flowElementAdapter)
        {
            Activity bpmnActivity = bpmnFlowNode.CastTo<Activity>();
            BusinessEntities.XPDL22.Activity xpdlActivity = persistedActivity.XpdlActivity;

            xpdlActivity.IsForCompensation = bpmnActivity.IsForCompensation;           
            // Quantities are written as decimal strings, for example 1 becomes "1";
            // LoadConcreteFlowNode reads them back with int.Parse.
            xpdlActivity.StartQuantity = bpmnActivity.StartQuantity.ToString();            
            xpdlActivity.CompletionQuantity = bpmnActivity.CompletionQuantity.ToString();            
            xpdlActivity.Status = this.GetXpdlActivityStatus(bpmnActivity.State);
            
            // Persist LoopProperties
            this._loopPropertiesAdapter.Persist(bpmnActivity, xpdlActivity);

            // Persist Performers
            xpdlActivity.Performers = new Performers { Performer = new List<Performer>() };
            // A role is skipped when its BPMN id is null or empty, or when no resource in the
            // shared list has that BpmnId.
            foreach (ResourceRole resourceRole in bpmnActivity.ResourceRoles)
            {
                string resourceBpmnId = BPMN20ModelUtil.GetResourceBpmnId(resourceRole);
                if (!string.IsNullOrEmpty(resourceBpmnId))
                {
                    Resource resource = _resources.ResourceList.Find(
                        delegate(Resource res)
                        {
                            return res.BpmnId.CompareTo(resourceBpmnId) == 0;
                        });
                    if (resource != null)
                    {
                        // The performer holds the resource Id as a string; on load, performers are
                        // matched against res.Id.ToString().
                        var performer = new Performer { Value = resource.Id.ToString() };
                        xpdlActivity.Performers.Performer.Add(performer);
                    }
                }
            }

            // Persist Input and Output Sets
            if (bpmnActivity.IoSpecification != null)
            {
                this._inputAndOutputSetsAdapter.Persist(bpmnActivity.IoSpecification, xpdlActivity);

                // Persist Data Input Output
                this._dataInputOutputsAdapter.Persist(bpmnActivity.IoSpecification, persistedActivity.XpdlDataInputs, persistedActivity.XpdlDataOutputs);
            }

            // Persist Data Associations
            persistedActivity.XpdlDataAssociations.AddRange(this._dataAssociationAdapter.PersistInputList(bpmnActivity.DataInputAssociations));
            // AddRange appends, so associations accumulate on the persisted activity's existing
            // list.
            persistedActivity.XpdlDataAssociations.AddRange(this._dataAssociationAdapter.PersistOutputList(bpmnActivity.DataOutputAssociations));


            // The concrete adapter runs last and receives the persisted activity after all shared
            // properties are set.
            IConcreteActivityAdapter concreteActivityAdapter = _concreteActivityAdapterFactory.GetAdapterFromBpmn(bpmnActivity.ActivityType);
            concreteActivityAdapter.PersistConcreteActivityProperties(bpmnActivity, persistedActivity, flowElementAdapter);
        }

        /// <summary>
        /// Case-sensitive mapping from the BPMN state string; "Completing" gives COMPLETING, while
        /// "completed" or null fall to the default and give NOT_STATED, the same as "None".
        /// </summary>
        private ActivityStatus GetXpdlActivityStatus(string status)
        {
            switch (status)
            {
                case "None":
                    return ActivityStatus.NOT_STATED;
                case "Ready":
                    return ActivityStatus.READY;
                case "Active":
                    return ActivityStatus.ACTIVE;
                case "Completing":
                    return ActivityStatus.COMPLETING;
                case "Completed":
                    return ActivityStatus.COMPLETED;
                case "Aborted":
                    return ActivityStatus.ABORTED;
                case "Aborting":
                    return ActivityStatus.ABORTING;
                default:
                    return ActivityStatus.NOT_STATED;
            }
        }

        /// <summary>
        /// The concrete adapter creates the BPMN activity, so the common values set afterwards
        /// overwrite anything it assigned to the same properties.
        /// </summary>
        public FlowNode LoadConcreteFlowNode(BusinessEntities.XPDL22.Activity xpdlActivity, 
            XpdlPersistedActivityCollection allElements,
            FlowElementAdapter flowElementAdapter, Guid diagramId)
        {
            var persistedActivity = new XpdlPersistedActivity(xpdlActivity);
            var concreteActivityAdapter = this._concreteActivityAdapterFactory.GetAdapterFromXpdl(xpdlActivity.ActivityItem);

            var bpmnActivity = concreteActivityAdapter.LoadConcreteActivity(persistedActivity, allElements, flowElementAdapter,diagramId);

            // Load common values
            bpmnActivity.IsForCompensation = xpdlActivity.IsForCompensation;            
            // int.Parse throws when the stored quantity is null, empty or not an integer.
            bpmnActivity.StartQuantity = int.Parse(xpdlActivity.StartQuantity);
            bpmnActivity.CompletionQuantity = int.Parse(xpdlActivity.CompletionQuantity);
            bpmnActivity.State = xpdlActivity.Status.GetEnumName();
            
            // Load LoopProperties
            this._loopPropertiesAdapter.Load(xpdlActivity, bpmnActivity);

            // Input and Output Sets
            this._inputAndOutputSetsAdapter.LoadInputAndOutputSets(xpdlActivity, allElements, bpmnActivity);

            //Performers
            if (xpdlActivity.Performers != null && xpdlActivity.Performers.Performer != null)
            {
                foreach (Performer performer in xpdlActivity.Performers.Performer)
                {
                    // Looks up the resource whose Id, as a string, equals the performer value
                    // written during persist.
                    Resource resource = _resources.ResourceList.Find(delegate(Resource res)
                    {
                        return res.Id.ToString().CompareTo(performer.Value) == 0;
                    });
                    if (resource != null)
                    {
                    
                        // The role is rebuilt from the resource's BpmnId; a null result adds no
                        // role.
                        var resourceRole = BPMN20ModelUtil.GetResourceRole(resource.BpmnId, _resources.ResourceList);
                        if (resourceRole != null)
                        {
                            bpmnActivity.ResourceRoles.Add(resourceRole);
                        }
                    }
                }
            }

            return bpmnActivity;
        }

        /// <summary>
        /// Checks every Activity in the given list against the full element list, so it needs the
        /// complete set of loaded elements.
        /// </summary>
        public void AssociateElements(List<FlowElement> flowElements)
        {
            List<FlowElement> bpmActivities = flowElements.FindAll(
                delegate(FlowElement flowElement)
                {
                    return flowElement is Activity;
                });

            foreach (Activity bpmnActivity in bpmActivities)
            {
                List<DataInputAssociation> dataInputAssociationsToRemove = 
                    _dataAssociationAdapter.GetDataInputAssociationsToRemove(bpmnActivity, flowElements);
                // The count check guards only the loop; an empty list leaves the activity
                // untouched.
                if (dataInputAssociationsToRemove.Count > 0)
                {
                    foreach (DataInputAssociation dataInputAssociationTmp in dataInputAssociationsToRemove)
                    {                        
                        //remove data associations
                        bpmnActivity.DataInputAssociations.Remove(dataInputAssociationTmp);
                        // TargetRef names the data input the association feeds; when it is empty
                        // there is no data input to remove.
                        if (dataInputAssociationTmp.TargetRef.Length > 0)
                        {
                            //remove dataInput
                            var dataInput = bpmnActivity.IoSpecification.DataInputs.Find(
                                delegate(DataInput element)
                                {
                                    return element.Id.ToString().CompareTo(dataInputAssociationTmp.TargetRef) == 0;
                                });
                            if (dataInput != null)
                            {
                                bpmnActivity.IoSpecification.DataInputs.Remove(dataInput);
                            }
                            //remove from input set
                            if (bpmnActivity.IoSpecification.InputSets.Count > 0)
                            {
                                // Only the first input set is updated; other input sets keep their
                                // reference to the removed data input.
                                bpmnActivity.IoSpecification.InputSets[0].DataInputs.Remove(dataInput);
                            }
                        }
                    }
                }

                List<DataOutputAssociation> dataOutputAssociationsToRemove =
                    _dataAssociationAdapter.GetDataOutputAssociationsToRemove(bpmnActivity, flowElements);
                if (dataOutputAssociationsToRemove.Count > 0)
                {
                    foreach (DataOutputAssociation dataOutputAssociationTmp in dataOutputAssociationsToRemove)
                    {
                        //remove data associations
                        bpmnActivity.DataOutputAssociations.Remove(dataOutputAssociationTmp);
                        // SourceRef is indexed here, and only its first entry is used to find the
                        // data output.
                        if (dataOutputAssociationTmp.SourceRef.Length > 0)
                        {
                            //remove dataOutput
                            var dataOutput = bpmnActivity.IoSpecification.DataOutputs.Find(
                                delegate(DataOutput element)
                                {
                                    return element.Id.ToString().CompareTo(dataOutputAssociationTmp.SourceRef[0]) == 0;
                                });
                            if (dataOutput != null)
                            {
                                bpmnActivity.IoSpecification.DataOutputs.Remove(dataOutput);
                            }
                            //remove from output set
                            if (bpmnActivity.IoSpecification.OutputSets.Count > 0)
                            {
                                // As with inputs, only the first output set is updated.
                                bpmnActivity.IoSpecification.OutputSets[0].DataOutputs.Remove(dataOutput);
                            }
                        }
                    }
                }                
            }
        }

        #endregion
    }
}
