/*
 * Assigns readable BPMN identifiers to the elements of a collaboration and records in an
 * IdDictionary how each element's Id maps to its BpmnId. Both public entry points store the
 * caller's dictionary in _ids before walking the model, so every private helper reads and writes
 * that one dictionary and depends on it being set first. The walk visits the collaboration, its
 * artifacts, then for each participant its process, milestones, lanes, process artifacts and flow
 * elements with their data inputs and outputs. Generation reuses mappings already in the
 * dictionary and keeps non-GUID BpmnIds, while loading keeps whatever BpmnId an element carries
 * unless it is empty. Both number new ids as the prefix plus the first free counter.
 */
using System;

using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.Util;
using PrireNor.Commons;

namespace PrireNor.PM.Persistence.DiagramInterchange
{
    /// <summary>
    /// Manage the ids of the BPMN 2.0 diagram elements
    /// </summary>
    public class IdManager
    {
        /// <summary>
        /// Prefixes for numbered ids: NewBpmnId appends a counter, so LanePrefix yields Lane1,
        /// Lane2 and so on, and EventDefinitionPrefix yields EventDef_1.
        /// </summary>
        private const string ArtifactPrefix = "Artifact";
        private const string CollaborationPrefix = "Collaboration";
        private const string DataInputAssociationPrefix = "DataInputAssociation";
        private const string DataInputPrefix = "DataInput";
        private const string DataOutputAssociationPrefix = "DataOutputAssociation";
        private const string DataOutputPrefix = "DataOutput";
        private const string FlowElementPrefix = "FlowElement";
        private const string InputSetPrefix = "InputSet";
        private const string LanePrefix = "Lane";
        private const string MilestonePrefix = "Milestone";
        private const string OutputSetPrefix = "OutputSet";
        private const string ParticipantPrefix = "Participant";
        private const string ProcessPrefix = "Process";
        private const string EventDefinitionPrefix = "EventDef_";
        /// <summary>
        /// This prefix is followed by a fresh Guid rather than a counter, and the ids built with it
        /// are set on condition and timer expressions without being recorded in _ids.
        /// </summary>
        private const string ExpressionPrefix = "Expression_";
        #region Internals

        /// <summary>
        /// Represents the translation of identifiers
        /// </summary>
        private IdDictionary _ids;

        #endregion Internals

        #region Constructors

        /// <summary>
        /// Init a new instance of the object
        /// </summary>
        public IdManager ()
        {
        } // IdManager
        #endregion Constructors

        #region Methods

        /// <summary>
        /// Generate the ids for the BPMN 2.0 diagram elements and return the translation of identifiers.
        /// </summary>
        public IdDictionary GenerateBpmnIds (Collaboration collaboration)
        {
            // A fresh dictionary means every prefix starts counting at 1, e.g. a collaboration
            // with no usable BpmnId becomes Collaboration1.
            var ids = new IdDictionary();
            GenerateBpmnIds(collaboration, ids);
            return ids;
        } // GenerateBpmnIds
        /// <summary>
        /// Generate the ids for the BPMN 2.0 diagram elements.
        /// Add the translation in ids dictionary
        /// </summary>
        public void GenerateBpmnIds (Collaboration collaboration, IdDictionary ids)
        {
            // Every private helper works on _ids, so it must be set before any of them run;
            // passing an already filled dictionary lets earlier mappings be reused and keeps new
            // numbers from clashing with them.
            _ids = ids;

            // Traversal order decides numbering: elements visited first take the lowest free
            // counter for their prefix.
            GenerateBpmnId(collaboration, CollaborationPrefix);

            // Collaboration artifacts and process artifacts share ArtifactPrefix, so they draw on
            // one counter sequence.
            collaboration.Artifacts.ForEach(_ =>
                {
                    GenerateBpmnId(_, ArtifactPrefix);
                });

            foreach (Participant participant in collaboration.Participants)
            {
                GenerateBpmnId(participant, ParticipantPrefix);
                // A participant without a process still gets its own id, but its milestones are
                // skipped along with all process content.
                if (participant.Process != null)
                {
                    GenerateBpmnId(participant.Process, ProcessPrefix);

                    participant.Milestones.ForEach(ml =>
                        {
                            GenerateBpmnId(ml, MilestonePrefix);
                        });

                    participant.Process.LaneSets.ForEach(ls => 
                        { 
                            ls.Lanes.ForEach( ln =>
                                {
                                    GenerateBpmnId(ln, LanePrefix);
                                });
                        });

                    participant.Process.Artifacts.ForEach( a =>
                        {
                            GenerateBpmnId(a, ArtifactPrefix);
                        });

                    // Flow elements are handled by a recursive helper so content nested in
                    // sub-processes is numbered too.
                    GenerateBpmnIdsForFlowElements(participant.Process.FlowElements);
                }
            }
        } // GenerateBpmnIds

        /// <summary>
        /// Gets the translation of identifiers
        /// </summary>
        public IdDictionary LoadBpmnIds (Collaboration collaboration)
        {
            // Loading into a new dictionary keeps existing non-empty BpmnIds and numbers only
            // elements that have none.
            var ids = new IdDictionary();
            LoadBpmnIds(collaboration, ids);
            return ids;
        } // LoadBpmnIds

        /// <summary>
        /// Gets the translation of identifiers
        /// </summary>
        public void LoadBpmnIds (Collaboration collaboration, IdDictionary ids)
        {
            // LoadBpmnId does not check whether an element's Id is already mapped, so an element
            // met twice is judged only by its BpmnId.
            _ids = ids;

            LoadBpmnId(collaboration, CollaborationPrefix);

            collaboration.Artifacts.ForEach(_ =>
                {
                    LoadBpmnId(_, ArtifactPrefix);
                });

            foreach (Participant participant in collaboration.Participants)
            {
                LoadBpmnId(participant, ParticipantPrefix);

                if (participant.Process != null)
                {
                    LoadBpmnId(participant.Process, ProcessPrefix);

                    participant.Milestones.ForEach(ml =>
                        {
                            LoadBpmnId(ml, MilestonePrefix);
                        });

                    participant.Process.LaneSets.ForEach(ls =>
                        {
                            ls.Lanes.ForEach(ln =>
                                {
                                    LoadBpmnId(ln, LanePrefix);
                                });
                        });

                    participant.Process.Artifacts.ForEach(a =>
                        {
                            LoadBpmnId(a, ArtifactPrefix);
                        });

                    // Elements of the process                    
                    foreach (FlowElement fe in participant.Process.FlowElements)
                    {
                        // Only the top-level flow elements of each process are visited here;
                        // sub-process content, event definitions and condition expressions are not
                        // touched on load.
                        LoadBpmnId(fe, FlowElementPrefix);

                        // Inputs
                        LoadBpmnIdForInputs(fe as IFlowNodeWithDataInputs);
                        // Outputs
                        LoadBpmnIdForOutputs(fe as IFlowNodeWithDataOutputs);
                    }
                }
            }
        } // LoadBpmnIds

        /// <summary>
        /// Generate id for a flow elements collection.
        /// Recursive method.
        /// </summary>
        private void GenerateBpmnIdsForFlowElements (ElementCollection<FlowElement> flowElements)
        {
            foreach (FlowElement fe in flowElements)
            {
                // Each flow element is numbered first; the casts below return null for kinds that
                // do not fit, and each helper then returns at once.
                GenerateBpmnId(fe, FlowElementPrefix);

                // Inputs
                GenerateBpmnIdForInputs(fe as IFlowNodeWithDataInputs);
                // Outputs
                GenerateBpmnIdForOutputs(fe as IFlowNodeWithDataOutputs);

                // Events
                GenerateBpmnIdForEvents(fe as Event);

                // Sequence flows need no extra mapping, only an id on their condition expression.
                GenerateBpmnIdForSequenceFlows(fe as SequenceFlow);
                // Sub Process -- Recursive call
                var subProcess = fe as SubProcess;
                if (subProcess != null)
                {
                    // The recursion shares _ids, so numbering is depth-first: with parent elements
                    // FlowElement1 and a sub-process FlowElement2, the sub-process children take
                    // FlowElement3 onward before the parent's next element.
                    GenerateBpmnIdsForFlowElements(subProcess.FlowElements);
                }
            }
        } // GenerateBpmnIdsForFlowElements

        private void GenerateBpmnIdForSequenceFlows(SequenceFlow sequenceFlow)
        {
            if (sequenceFlow == null)
                return;

            if (sequenceFlow.ConditionExpression != null)
            {
                // A missing or GUID-shaped expression id is replaced by Expression_ plus a new
                // Guid; any other existing id is kept.
                if (sequenceFlow.ConditionExpression.Id == null || sequenceFlow.ConditionExpression.Id.IsGuid())
                    sequenceFlow.ConditionExpression.Id = ExpressionPrefix + Guid.NewGuid();
            }
        } // GenerateBpmnIdForSequenceFlows

        /// <summary>
        /// Generates the bpmnId for an element.
        /// </summary>
        private void GenerateBpmnId (BaseElement element, string prefix)
        {
            // The element's Id was mapped earlier, in this run or in a passed-in dictionary, so
            // the stored BpmnId is copied back and nothing is added.
            if (_ids.Contains(element.Id)) // if the id had been generated before, don't generate it again.
                element.BpmnId = _ids[element.Id];
            else if (!string.IsNullOrEmpty(element.BpmnId) && !element.BpmnId.IsGuid() && !_ids.Contains(element.BpmnId))
                _ids.Add(element.Id, element.BpmnId);
            else
            {
                // With Lane1 and Lane2 already mapped, a lane without a usable BpmnId gets Lane3;
                // the mapping is added at once so the next call sees it as taken.
                element.BpmnId = NewBpmnId(element.Id, prefix);
                _ids.Add(element.Id, element.BpmnId);
            }
        } // GenerateBpmnId

        private void GenerateBpmnIdForEvents(Event p)
        {
            if (p == null)
                return;

            // Each event definition is numbered like any other element, e.g. EventDef_1.
            foreach (var eventDefinition in p.EventDefinitions)
            {
                GenerateBpmnId(eventDefinition, EventDefinitionPrefix);

                var eventDefinitionTimer = eventDefinition as TimerEventDefinition;
                // A timer's expression also gets an Expression_ id under the same rule as
                // condition expressions.
                if (eventDefinitionTimer != null)
                {
                    if (eventDefinitionTimer.TimerDefinition != null)
                    {
                        if (eventDefinitionTimer.TimerDefinition.Id == null || eventDefinitionTimer.TimerDefinition.Id.IsGuid())
                            eventDefinitionTimer.TimerDefinition.Id = ExpressionPrefix + Guid.NewGuid();
                    }
                }
            }
        } // GenerateBpmnIdForEvents

        private void GenerateBpmnIdForInputs(IFlowNodeWithDataInputs fnIn)
        {
            if (fnIn == null)
                return;

            // DataInputAssociation
            if (fnIn.DataInputAssociations != null)
            {
                // Associations are numbered for any node that has inputs, whatever its kind.
                fnIn.DataInputAssociations.ForEach(dia =>
                    {
                        GenerateBpmnId(dia, DataInputAssociationPrefix);
                    });
            }
            // FlowNodeWithDataInput -- IoSpecification
            var activity = fnIn as Activity;
            // Activities keep inputs inside IoSpecification, while throw events hold DataInputs
            // and a single InputSet directly; a node that is neither gets only its associations
            // numbered.
            if (activity != null)
            {
                if (activity.IoSpecification != null)
                {
                    if (activity.IoSpecification.DataInputs != null)
                    {
                        activity.IoSpecification.DataInputs.ForEach(di =>
                        {
                            this.GenerateBpmnId(di, DataInputPrefix);
                        });
                    }

                    if (activity.IoSpecification.InputSets != null)
                    {
                        activity.IoSpecification.InputSets.ForEach(ins =>
                        {
                            this.GenerateBpmnId(ins, InputSetPrefix);
                        });
                    }
                }
            }
            else
            {
                // Throw event
                var te = fnIn as ThrowEvent;
                if (te != null)
                {
                    if (te.DataInputs != null)
                    {
                        te.DataInputs.ForEach(di =>
                        {
                            this.GenerateBpmnId(di, DataInputPrefix);
                        });
                    }

                    if (te.InputSet != null)
                    {
                        this.GenerateBpmnId(te.InputSet, InputSetPrefix);
                    }
                }
            }
        } // GenerateBpmnIdForInputs

        private void GenerateBpmnIdForOutputs(IFlowNodeWithDataOutputs fnOut)
        {
            if (fnOut == null)
                return;

            // DataOutputAssociation
            if (fnOut.DataOutputAssociations != null)
            {
                // Associations are numbered for any node that has outputs, whatever its kind.
                fnOut.DataOutputAssociations.ForEach(doa =>
                    {
                        this.GenerateBpmnId(doa, DataOutputAssociationPrefix);
                    });
            }
            // FlowNodeWithDataOutput -- IoSpecification
            var activity = fnOut as Activity;
            // Activities keep outputs inside IoSpecification, while catch events hold DataOutputs
            // and a single OutputSet directly.
            if (activity != null)
            {
                if (activity.IoSpecification != null)
                {
                    if (activity.IoSpecification.DataOutputs != null)
                    {
                        activity.IoSpecification.DataOutputs.ForEach(dop =>
                        {
                            this.GenerateBpmnId(dop, DataOutputPrefix);
                        });
                    }

                    if (activity.IoSpecification.OutputSets != null)
                    {
                        activity.IoSpecification.OutputSets.ForEach(os =>
                        {
                            this.GenerateBpmnId(os, OutputSetPrefix);
                        });
                    }
                }
            }
            else
            {
                // CatchEvent
                var te = fnOut as CatchEvent;
                if (te != null)
                {
                    if (te.DataOutputs != null)
                    {
                        te.DataOutputs.ForEach(dop =>
                        {
                            this.GenerateBpmnId(dop, DataOutputPrefix);
                        });
                    }
                    if (te.OutputSet != null)
                    {
                        this.GenerateBpmnId(te.OutputSet, OutputSetPrefix);
                    }
                }
            }
        } // GenerateBpmnIdForOutputs

        /// <summary>
        /// Creates a new Id for an element, made of the prefix and the first free number.
        /// </summary>
        private string NewBpmnId (Guid guid, string prefix)
        {
            string Id = string.Empty;
            int n = 0;

            // Counts up from 1 and returns the first prefix plus n not in the dictionary, so gaps
            // are filled: with Lane1 and Lane3 mapped it returns Lane2. Nothing is added here, so
            // callers must add the result before asking again or they get the same id twice.
            do
            {
                ++n;
                Id = prefix + n;
            } while (_ids.Contains(Id));

            return Id;
        } // NewBpmnId
        /// <summary>
        /// Loads the bpmnId for an element.
        /// </summary>
        private void LoadBpmnId (BaseElement element, string prefix)
        {
            // An element without a BpmnId is numbered and recorded as in generation; GUID-shaped
            // BpmnIds are kept on load. If the BpmnId is already in the dictionary, nothing is
            // recorded, so this element's Id stays unmapped and keeps its duplicate BpmnId.
            if (string.IsNullOrEmpty(element.BpmnId))
            {
                element.BpmnId = NewBpmnId(element.Id, prefix);
                _ids.Add(element.Id, element.BpmnId);
            }
            else if (!_ids.Contains(element.BpmnId))
                _ids.Add(element.Id, element.BpmnId);
        } // LoadBpmnId

        /// <summary>
        /// Follows GenerateBpmnIdForInputs case by case, but keeps existing BpmnIds through
        /// LoadBpmnId.
        /// </summary>
        private void LoadBpmnIdForInputs(IFlowNodeWithDataInputs fnIn)
        {
            if (fnIn == null)
                return;

            // DataInputAssociation
            if (fnIn.DataInputAssociations != null)
            {
                fnIn.DataInputAssociations.ForEach(dia =>
                {
                    this.LoadBpmnId(dia, DataInputAssociationPrefix);
                });
            }

            // FlowNodeWithDataInput -- IoSpecification
            var activity = fnIn as Activity;
            if (activity != null)
            {
                if (activity.IoSpecification != null)
                {
                    if (activity.IoSpecification.DataInputs != null)
                    {
                        activity.IoSpecification.DataInputs.ForEach(di =>
                        {
                            this.LoadBpmnId(di, DataInputPrefix);
                        });
                    }

                    if (activity.IoSpecification.InputSets != null)
                    {
                        activity.IoSpecification.InputSets.ForEach(ins =>
                        {
                            this.LoadBpmnId(ins, InputSetPrefix);
                        });
                    }
                }
            }
            else
            {
                // Throw event
                var te = fnIn as ThrowEvent;
                if (te != null)
                {
                    if (te.DataInputs != null)
                    {
                        te.DataInputs.ForEach(di =>
                        {
                            this.LoadBpmnId(di, DataInputPrefix);
                        });
                    }
                    if (te.InputSet != null)
                    {
                        this.LoadBpmnId(te.InputSet, InputSetPrefix);
                    }
                }
            }
        } // LoadBpmnIdForInputs

        /// <summary>
        /// Follows GenerateBpmnIdForOutputs case by case, but keeps existing BpmnIds through
        /// LoadBpmnId.
        /// </summary>
        private void LoadBpmnIdForOutputs(IFlowNodeWithDataOutputs fnOut)
        {
            if (fnOut == null)
                return;

            // DataOutputAssociation
            if (fnOut.DataOutputAssociations != null)
            {
                fnOut.DataOutputAssociations.ForEach(doa =>
                {
                    this.LoadBpmnId(doa, DataOutputAssociationPrefix);
                });
            }
            // FlowNodeWithDataOutput -- IoSpecification
            var activity = fnOut as Activity;
            if (activity != null)
            {
                if (activity.IoSpecification != null)
                {
                    if (activity.IoSpecification.DataOutputs != null)
                    {
                        activity.IoSpecification.DataOutputs.ForEach(dop =>
                        {
                            this.LoadBpmnId(dop, DataOutputPrefix);
                        });
                    }

                    if (activity.IoSpecification.OutputSets != null)
                    {
                        activity.IoSpecification.OutputSets.ForEach(os =>
                        {
                            this.LoadBpmnId(os, OutputSetPrefix);
                        });
                    }
                }
            }
            else
            {
                // CatchEvent
                var te = fnOut as CatchEvent;
                if (te != null)
                {
                    if (te.DataOutputs != null)
                    {
                        te.DataOutputs.ForEach(dop =>
                        {
                            this.LoadBpmnId(dop, DataOutputPrefix);
                        });
                    }
                    if (te.OutputSet != null)
                    {
                        this.LoadBpmnId(te.OutputSet, OutputSetPrefix);
                    }
                }
            }
        } // LoadBpmnIdForOutputs
        #endregion Methods

    } // IdManager
} // PrireNor.PM.Persistence.DiagramInterchange
