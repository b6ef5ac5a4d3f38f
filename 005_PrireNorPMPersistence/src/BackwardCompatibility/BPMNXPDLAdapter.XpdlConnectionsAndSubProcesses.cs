/*
 * Converts BPMN model objects into XPDL entities. Connecting objects become transitions, message
 * flows or associations. Subprocesses become activities whose item is a block activity, a subflow
 * or a reference. Event details become trigger or result objects, and the BPMN implementation enum
 * maps to start, intermediate and end event implementation values. Connections and embedded
 * content are not returned: they are appended to ArrayLists owned by the caller, so every list
 * passed in must be non-null. Embedded subprocesses go back through createElements to build an
 * activity set, then hand their associations and artifacts up to the caller tagged with that set's
 * id.
 */
using System;
using System.Collections;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.BPMN;
using XPDL = PrireNor.PM.BusinessEntities.XPDL;
using BPMN = PrireNor.PM.BusinessEntities.BPMN;
using PrireNor.PM.BusinessEntities.Util;
using PrireNor.PM.Resources;

namespace PrireNor.PM.Persistence.BackwardCompatibility
{
    public partial class BPMNXPDLAdapter
    {

        #region Private members
        /// <summary>
        /// Dispatches on the runtime type of the connecting object and appends one XPDL entity to
        /// the matching list: sequence flows go to transitions, message flows to xpdlMessageFlows
        /// and associations to xpdlAssociations. An object of any other kind adds nothing and
        /// raises no error. Graphics come from getConnectingObjectGraphicInfo and extended
        /// attributes from SaveExtendedAttributes in every branch.
        /// </summary>
        private void createConnectingObject(ConnectingObject connectingObject, ArrayList transitions, ArrayList xpdlMessageFlows, ArrayList xpdlAssociations)
        {
            if (connectingObject is SequenceFlow) //Transition
            {
                BPMN.SequenceFlow element = connectingObject as BPMN.SequenceFlow;
                PrireNor.PM.BusinessEntities.XPDL22.Transition transition = new PrireNor.PM.BusinessEntities.XPDL22.Transition();
                transition.Id = element.Id.ToString();
                transition.Name = (string)element.Name;
                transition.Description = new XPDL.Description();
                transition.Description.Value = element.Documentation;

                //+ Assign expression values
                transition.Condition = new XPDL.Condition();
                // Only Expression carries a body, built by createXpdlExpression. Default becomes
                // OTHERWISE with no item. None, or any unlisted value, leaves the allocated
                // Condition with no Type and TypeSpecified false.
                switch (element.ConditionType)
                {
                    case ConditionType.Expression:
                        transition.Condition.Type = XPDL.ConditionType.CONDITION;
                        transition.Condition.TypeSpecified = true;
                        transition.Condition.Item = createXpdlExpression(element.ConditionExpression);
                        break;
                    case ConditionType.Default:
                        transition.Condition.Type = XPDL.ConditionType.OTHERWISE;
                        transition.Condition.TypeSpecified = true;
                        break;
                    case ConditionType.None:
                        break;
                }

                // Quantity comes from the source activity's CompletionQuantity. A flow whose
                // source is any other kind of element keeps the default Quantity.
                if (connectingObject.SourceRef is Activity)
                {
                    transition.Quantity = ((Activity)connectingObject.SourceRef).CompletionQuantity;
                }

                //+ Assign graphic info
                if (element.SourceRef != null)
                    transition.From = ((BPMNElement)element.SourceRef).Id.ToString();

                // A missing source or target leaves From or To null instead of throwing. The cast
                // to BPMNElement throws if an endpoint does not derive from it.
                if (element.TargetRef != null)
                    transition.To = ((BPMNElement)element.TargetRef).Id.ToString();

                // Each connector gets exactly one ConnectorGraphicsInfo, wrapped in a one-element
                // array.
                transition.ConnectorGraphicsInfos = new PrireNor.PM.BusinessEntities.XPDL22.ConnectorGraphicsInfos();
                transition.ConnectorGraphicsInfos.ConnectorGraphicsInfo = new PrireNor.PM.BusinessEntities.XPDL22.ConnectorGraphicsInfo[] { getConnectingObjectGraphicInfo(element) };

                transition.ExtendedAttributes = SaveExtendedAttributes(connectingObject);
                transitions.Add(transition);

            }
            else if (connectingObject is MessageFlow) // XPDL.MessageFlow
            {
                // Message flows carry no condition, quantity or documentation. Only id, name,
                // endpoints, graphics and extended attributes are copied.
                BPMN.MessageFlow element = connectingObject as BPMN.MessageFlow;
                PrireNor.PM.BusinessEntities.XPDL22.MessageFlow messageFlow = new PrireNor.PM.BusinessEntities.XPDL22.MessageFlow();
                messageFlow.Id = element.Id.ToString();
                messageFlow.Name = element.Name;

                if (element.SourceRef != null)
                    messageFlow.Source = ((BPMNElement)element.SourceRef).Id.ToString();

                if (element.TargetRef != null)
                    messageFlow.Target = ((BPMNElement)element.TargetRef).Id.ToString();

                //+ Assign graphic info
                messageFlow.ConnectorGraphicsInfos = new PrireNor.PM.BusinessEntities.XPDL22.ConnectorGraphicsInfos();
                messageFlow.ConnectorGraphicsInfos.ConnectorGraphicsInfo = new PrireNor.PM.BusinessEntities.XPDL22.ConnectorGraphicsInfo[] { getConnectingObjectGraphicInfo(element) };

                messageFlow.ExtendedAttributes = SaveExtendedAttributes(element);

                xpdlMessageFlows.Add(messageFlow);
            }
            else if (connectingObject is Association) //Association
            {
                BPMN.Association element = connectingObject as BPMN.Association;
                // The association itself uses the older XPDL entity type, while its
                // ConnectorGraphicsInfos below use the XPDL22 types like the other two branches.
                XPDL.Association association = new XPDL.Association();
                association.Id = element.Id.ToString();
                association.Name = (string)element.Name;

                //+ Assign graphic info
                if (element.SourceRef != null)
                    association.Source = ((BPMNElement)element.SourceRef).Id.ToString();

                if (element.TargetRef != null)
                    association.Target = ((BPMNElement)element.TargetRef).Id.ToString();


                association.ConnectorGraphicsInfos = new PrireNor.PM.BusinessEntities.XPDL22.ConnectorGraphicsInfos();
                association.ConnectorGraphicsInfos.ConnectorGraphicsInfo = new PrireNor.PM.BusinessEntities.XPDL22.ConnectorGraphicsInfo[] { getConnectingObjectGraphicInfo(element) };

                association.ExtendedAttributes = SaveExtendedAttributes(element);

                xpdlAssociations.Add(association);
            }
        }

        /// <summary>
        /// Fills the activity passed in and returns that same instance. The item is chosen by
        /// subprocess kind. If the element matches none of the three kinds, ActivityItem keeps
        /// whatever it already held, but the transaction flag and graphics are still written. The
        /// lists are used only by the embedded branch.
        /// </summary>
        private XPDL.Activity createSubProcess(SubProcess element, XPDL.Activity activity, ArrayList activitySets, ArrayList xpdlMessageFlows, ArrayList xpdlAssociations, ArrayList xpdlArtifacts)
        {
            //+ Assign Xpdl.ActivityItem
            if (element is BPMN.EmbeddedSubProcess)
            {
                BPMN.EmbeddedSubProcess subProcess = element as BPMN.EmbeddedSubProcess;
                // Besides returning the block activity, this call adds a new activity set to
                // activitySets and may append to the three other lists.
                XPDL.BlockActivity blockActivity = createBlockActivity(subProcess, activitySets, xpdlMessageFlows, xpdlAssociations, xpdlArtifacts);
                activity.ActivityItem = blockActivity;
            }
            else if (element is BPMN.ReusableSubProcess)
            {
                XPDL.Implementation implementation = createSubFlowActivity((BPMN.ReusableSubProcess)element);
                activity.ActivityItem = implementation;
            }
            else if (element is BPMN.ReferenceSubProcess)
            {
                XPDL.Implementation implementation = createReferenceActivity((BPMN.ReferenceSubProcess)element);
                activity.ActivityItem = implementation;
            }

            activity.IsATransaction = element.IsATransaction;

            //+ Assign graphic info
            activity.NodeGraphicsInfos = new PrireNor.PM.BusinessEntities.XPDL22.NodeGraphicsInfos();
            activity.NodeGraphicsInfos.NodeGraphicsInfo = new PrireNor.PM.BusinessEntities.XPDL22.NodeGraphicsInfo[] { getElementGraphicsInfo(element) };

            return activity;
        }

        /// <summary>
        /// Builds an activity set keyed by the subprocess id, fills it from the subprocess's
        /// graphical elements, and returns a block activity that points at that set. For example,
        /// an embedded subprocess whose Id prints as 7 produces an activity set with Id "7" and a
        /// BlockActivity whose ActivitySetId is "7". Message flows go straight into the caller's
        /// list, while associations and artifacts are collected locally first so they can be tagged
        /// with the set id.
        /// </summary>
        private XPDL.BlockActivity createBlockActivity(BPMN.EmbeddedSubProcess element, ArrayList activitySets, ArrayList xpdlMessageFlows, ArrayList xpdlAssociations, ArrayList xpdlArtifacts)
        {
            //+ Create ActivitySet
            PrireNor.PM.BusinessEntities.XPDL22.ActivitySet activityset = new PrireNor.PM.BusinessEntities.XPDL22.ActivitySet();
            activityset.Id = element.Id.ToString();
            activityset.Name = (string)element.Name;
            activityset.Activities = new XPDL.Activities();
            activityset.Transitions = new PrireNor.PM.BusinessEntities.XPDL22.Transitions();

            //+Assign ad-hoc properties
            activityset.AdHoc = element.AdHoc;
            // The completion condition and ordering are written only for ad-hoc sets. Any ordering
            // other than Parallel is written as Sequential.
            if (activityset.AdHoc)
            {
                if (element.AdHocCompletionConditon != null)
                {
                    // Only the expression body is kept, so the cast requires the condition to be
                    // an Expression.
                    activityset.AdHocCompletionCondition = ((Expression)element.AdHocCompletionConditon).ExpressionBody;
                }
                activityset.AdHocOrdering = element.AdHocOrdering == AdHocOrdering.Parallel ? XPDL.ActivitySetAdHocOrdering.Parallel : XPDL.ActivitySetAdHocOrdering.Sequential;
            }


            //+ Create Activities and Transitions
            ArrayList xpdlActivities = new ArrayList();
            // Transitions and embedded associations and artifacts are gathered in local lists so
            // they can be scoped to this set rather than the enclosing process.
            ArrayList xpdlTransitions = new ArrayList();
            ArrayList xpdlEmbeddedAssociations = new ArrayList();
            ArrayList xpdlEmbeddedArtifacts = new ArrayList();
            // This set is added to activitySets only after this call returns, so any sets added
            // during the call come before it in the list.
            this.createElements(element.GraphicalElements, xpdlActivities, activitySets, xpdlTransitions, xpdlMessageFlows, xpdlEmbeddedAssociations, xpdlEmbeddedArtifacts);

            //+ Create Artifacts
            foreach (BPMN.Group groupElement in element.Groups)
            {
                // Groups receive the caller's xpdlAssociations directly, so associations created
                // here bypass the tagging loop below. Artifacts go to the local list and are
                // tagged.
                this.createArtifact(groupElement, xpdlActivities, activitySets, xpdlTransitions, xpdlMessageFlows, xpdlAssociations, xpdlEmbeddedArtifacts);
            }

            //+ Cambio de inclusion asociacion en el process por inclusion de la asociacion en el activitySet
            foreach (XPDL.Association association in xpdlEmbeddedAssociations)
            {
                // Only associations without an ActivitySetId are tagged with this set. Those
                // already carrying an id keep it, then all of them move into the caller's list.
                if (string.IsNullOrEmpty(association.ActivitySetId))
                {
                    association.ActivitySetId = activityset.Id;
                }
                xpdlAssociations.Add(association);
            }

            //+ Set artifacts in the choreography activitySet
            foreach (PrireNor.PM.BusinessEntities.XPDL22.Artifact artifact in xpdlEmbeddedArtifacts)
            {
                // Artifacts follow the same rule: keep an existing ActivitySetId, otherwise take
                // this set's id.
                if (string.IsNullOrEmpty(artifact.ActivitySetId))
                {
                    artifact.ActivitySetId = activityset.Id;
                }
                xpdlArtifacts.Add(artifact);
            }

            //+ Set activities and transitions in the choreography activitySet
            activityset.Activities.Activity = (XPDL.Activity[])xpdlActivities.ToArray(typeof(XPDL.Activity));
            // ToArray with a type throws InvalidCastException if the list holds an element of
            // another type.
            activityset.Transitions.Transition = (PrireNor.PM.BusinessEntities.XPDL22.Transition[])xpdlTransitions.ToArray(typeof(PrireNor.PM.BusinessEntities.XPDL22.Transition));

            //+ Add activitySet to the xpdl process
            activitySets.Add(activityset);

            //+ Create BlockActivity
            XPDL.BlockActivity blockActivity = new XPDL.BlockActivity() { ActivitySetId = activityset.Id };

            return blockActivity;
        }

        /// <summary>
        /// Wraps a Reference whose ActivityId is the id of the referenced subprocess. A null
        /// SubProcessRef yields a Reference with no ActivityId rather than an error.
        /// </summary>
        private XPDL.Implementation createReferenceActivity(BPMN.ReferenceSubProcess element)
        {
            XPDL.Implementation implementation = new XPDL.Implementation();
            XPDL.Reference subprocessRef = new XPDL.Reference();

            if (element.SubProcessRef != null)
                subprocessRef.ActivityId = ((BPMNElement)element.SubProcessRef).Id.ToString();
            implementation.Item = subprocessRef;
            return implementation;
        }

        /// <summary>
        /// Wraps a SubFlow whose PackageRef is the diagram id and whose Id is the process id.
        /// Either reference may be null, which leaves the matching field unset.
        /// </summary>
        private XPDL.Implementation createSubFlowActivity(BPMN.ReusableSubProcess element)
        {
            XPDL.Implementation implementation = new XPDL.Implementation();
            //+ Create Xpdl.SubFlow
            XPDL.SubFlow subflow = new XPDL.SubFlow();
            implementation.Item = subflow;

            if (element.DiagramRef != null)
                subflow.PackageRef = ((BPMNElement)element.DiagramRef).Id.ToString();

            if (element.ProcessRef != null)
                subflow.Id = ((BPMNElement)element.ProcessRef).Id.ToString();

            return implementation;
        }

        /// <summary>
        /// Returns object because each event kind maps to an unrelated XPDL type, so callers must
        /// check the type of the result. Kinds not listed return null. Each case casts eventDetail
        /// to the subclass for its kind, so a detail whose type disagrees with its EventDetailType
        /// fails there.
        /// </summary>
        private object getTrigger(EventDetail eventDetail)
        {
            switch (eventDetail.EventDetailType)
            {
                case EventDetailType.Message:
                    {
                        XPDL.TriggerResultMessage resultMessage = new XPDL.TriggerResultMessage();
                        // Message details set CatchThrow from IsThrow and copy nothing else.
                        if (((MessageEventDetail)eventDetail).IsThrow)
                        {
                            resultMessage.CatchThrow = XPDL.TriggerResultMessageCatchThrow.THROW;
                        }
                        else
                        {
                            resultMessage.CatchThrow = XPDL.TriggerResultMessageCatchThrow.CATCH;
                        }
                        return resultMessage;
                    }
                case EventDetailType.Timer:
                    {
                        XPDL.TriggerTimer resultTimer = new XPDL.TriggerTimer();
                        TimerEventDetail timer = eventDetail as TimerEventDetail;

                        if (timer.TimeCycle != null)
                        {
                            // Cycle expressions beginning with "R" are rewritten by
                            // BPMN20ModelUtil.GetDurationInOldFormat, and all others are copied
                            // verbatim. StartsWith is case-sensitive, so a body starting with
                            // lowercase "r" is copied as is.
                            if (timer.TimeCycle.ExpressionBody.StartsWith("R"))
                            {
                                resultTimer.TimeCycle = BPMN20ModelUtil.GetDurationInOldFormat(timer.TimeCycle.ExpressionBody); //workaround
                            }
                            else
                            {
                                resultTimer.TimeCycle = timer.TimeCycle.ExpressionBody;
                            }
                        }

                        // TimeDate is handled independently of TimeCycle, so both can be set on
                        // the same timer, or neither.
                        if (((TimerEventDetail)eventDetail).TimeDate != null)
                        {
                            resultTimer.TimeDate = ((TimerEventDetail)eventDetail).TimeDate.ExpressionBody;
                        }
                        return resultTimer;
                    }
                case EventDetailType.Conditional:
                    {
                        BPMN.ConditionalEventDetail conditional = (BPMN.ConditionalEventDetail)eventDetail;
                        PrireNor.PM.BusinessEntities.XPDL22.TriggerConditional resultConditional = new PrireNor.PM.BusinessEntities.XPDL22.TriggerConditional();
                        // Without a ConditionRef the result has no name and no expression. The
                        // expression body is stored as a one-element Text array.
                        if (conditional.ConditionRef != null)
                        {
                            resultConditional.ConditionName = conditional.ConditionRef.Name;
                            if (conditional.ConditionRef.ConditionExpression != null)
                            {
                                resultConditional.Expression = new PrireNor.PM.BusinessEntities.XPDL22.ExpressionType();
                                resultConditional.Expression.Text = new string[] { conditional.ConditionRef.ConditionExpression.ExpressionBody };
                            }
                        }
                        return resultConditional;
                    }
                case EventDetailType.Link:
                    {
                        BPMN.LinkEventDetail specificEventDetail = (BPMN.LinkEventDetail)eventDetail;
                        XPDL.TriggerResultLink resultLink = new XPDL.TriggerResultLink();
                        string name = ((BPMN.LinkEventDetail)eventDetail).Name;
                        // An empty link name becomes null, so empty and missing names yield the
                        // same value.
                        resultLink.Name = string.IsNullOrEmpty(name) ? null : name;
                        if (specificEventDetail.IsThrow)
                        {
                            resultLink.CatchThrow = XPDL.TriggerResultLinkCatchThrow.THROW;
                        }
                        else
                        {
                            resultLink.CatchThrow = XPDL.TriggerResultLinkCatchThrow.CATCH;
                        }

                        return resultLink;
                    }

                case EventDetailType.Signal:
                    {
                        BPMN.SignalEventDetail signal = (BPMN.SignalEventDetail)eventDetail;
                        XPDL.TriggerResultSignal resultSignal = new XPDL.TriggerResultSignal();
                        if (signal.SignalRef != null)
                        {

                            // Signal names follow the same rule: an empty name is stored as null.
                            resultSignal.Name = String.IsNullOrEmpty(signal.SignalRef.Name) ? null : signal.SignalRef.Name;
                        }

                        // Only THROW is ever assigned. A catching signal keeps the default value
                        // of CatchThrow.
                        if (signal.IsThrow)
                        {
                            resultSignal.CatchThrow = XPDL.TriggerResultSignalCatchThrow.THROW;
                        }

                        return resultSignal;
                    }
                case EventDetailType.Compensation:
                    {
                        // Compensation produces an empty result: nothing is copied from the
                        // detail.
                        PrireNor.PM.BusinessEntities.XPDL22.TriggerResultCompensation resultCompensation = new PrireNor.PM.BusinessEntities.XPDL22.TriggerResultCompensation();
                        return resultCompensation;
                    }
                case EventDetailType.Error:
                    {
                        // Only ErrorCode is copied from the error detail.
                        PrireNor.PM.BusinessEntities.XPDL22.ResultError resultError = new PrireNor.PM.BusinessEntities.XPDL22.ResultError()
                        {
                            ErrorCode = ((BPMN.ErrorEventDetail)eventDetail).ErrorCode
                        };
                        return resultError;
                    }

                // Any event kind without a case, for example a value added to the enum later,
                // yields null.
                default:
                    {
                        return null;
                    }
            }
        }

        /// <summary>
        /// Maps the BPMN implementation value by name to the start event value. Any value other
        /// than Other and Web, including unlisted ones, becomes Unspecified.
        /// </summary>
        private XPDL.StartEventImplementation GetStartImplementation(BPMN.Implementation  implementation){
            switch (implementation) { 
                case BPMN.Implementation.Other:
                    return XPDL.StartEventImplementation.Other;
                
                case BPMN.Implementation.Web:
                    return XPDL.StartEventImplementation.Web;
                
                case BPMN.Implementation.Unspecified:
                    return XPDL.StartEventImplementation.Unspecified;
                
                default:
                    return XPDL.StartEventImplementation.Unspecified;
            }            
        }

        /// <summary>
        /// Same mapping as GetStartImplementation, but into the intermediate event enum.
        /// </summary>
        private XPDL.IntermediateEventImplementation GetIntermediateImplementation(BPMN.Implementation implementation)
        {
            switch (implementation)
            {
                case BPMN.Implementation.Other:
                    return XPDL.IntermediateEventImplementation.Other;

                case BPMN.Implementation.Web:
                    return XPDL.IntermediateEventImplementation.Web;

                case BPMN.Implementation.Unspecified:
                    return XPDL.IntermediateEventImplementation.Unspecified;

                default:
                    return XPDL.IntermediateEventImplementation.Unspecified;
            }
        }

        /// <summary>
        /// Same mapping again, into the end event enum, with unlisted values falling back to
        /// Unspecified.
        /// </summary>
        private XPDL.EndEventImplementation GetEndImplementation(BPMN.Implementation implementation)
        {
            switch (implementation)
            {
                case BPMN.Implementation.Other:
                    return XPDL.EndEventImplementation.Other;

                case BPMN.Implementation.Web:
                    return XPDL.EndEventImplementation.Web;

                case BPMN.Implementation.Unspecified:
                    return XPDL.EndEventImplementation.Unspecified;

                default:
                    return XPDL.EndEventImplementation.Unspecified;
            }
        }
        #endregion
    }
}
