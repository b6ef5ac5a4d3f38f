/*
 * Converts XPDL activity data into the BPMN object model for the adapter: loop settings, status,
 * task implementation and script, input and output artifact sets, colours, extended attributes and
 * timer cycles. Small switch mappers turn XPDL enum values into BPMN ones and fall back to a fixed
 * default for anything unmatched; the larger loaders call them. The input and output set pass
 * finds both activities and artifacts through diagram.GetElementRecursive with getId, so the BPMN
 * elements must already be in the diagram before it runs. Extended attributes are handled by the
 * adapter's _applicationType: BAM writes them into tagged properties by reflection, and the
 * process designer records them in the shared _customProperties store.
 */
using System;
using System.Linq;
using System.Reflection;
using PrireNor.PM.BusinessEntities.BPMN;

using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.XPDL;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.Util;


using PrireNor.PM.BusinessEntities.BackwardCompatibility.CustomProperties;
using System.Drawing;
using BPMN = PrireNor.PM.BusinessEntities.BPMN;
using XPDL = PrireNor.PM.BusinessEntities.XPDL;
using ExpressionType = PrireNor.PM.BusinessEntities.XPDL22.ExpressionType;
using ExtendedAttribute = PrireNor.PM.BusinessEntities.XPDL22.ExtendedAttribute;
using TaskReceive = PrireNor.PM.BusinessEntities.XPDL22.TaskReceive;
using TaskSend = PrireNor.PM.BusinessEntities.XPDL22.TaskSend;
using Transition = PrireNor.PM.BusinessEntities.XPDL22.Transition;
using ProcessType = PrireNor.PM.BusinessEntities.XPDL.ProcessType;
using Milestone = PrireNor.PM.BusinessEntities.XPDL.Milestone;
using ApplicationType = PrireNor.PM.BusinessEntities.ApplicationType;

namespace PrireNor.PM.Persistence.BackwardCompatibility
{
    public partial class BPMNXPDLAdapter
    {
        /// <summary>
        /// Maps the XPDL multi-instance flow condition to the BPMN enum one case at a time; a value
        /// not covered by the switch falls through to One.
        /// </summary>
        private MI_FlowCondition GetMI_FlowCondition(LoopMultiInstanceMI_FlowCondition condition)
        {
            switch (condition)
            {
                case LoopMultiInstanceMI_FlowCondition.One:
                    return MI_FlowCondition.One;
                case LoopMultiInstanceMI_FlowCondition.Complex:
                    return MI_FlowCondition.Complex;
                case LoopMultiInstanceMI_FlowCondition.All:
                    return MI_FlowCondition.All;
                case LoopMultiInstanceMI_FlowCondition.Some:
                    return MI_FlowCondition.Some;
            }

            // Reached only for values the switch does not list, so an unknown or newly added XPDL
            // value quietly becomes One rather than throwing.
            return MI_FlowCondition.One; //Default value
        }

        /// <summary>
        /// Fills the BPMN loop settings from the XPDL Loop. Nothing is written when Loop is null.
        /// For Standard or MultiInstance the loop type and an empty loop object are always set, but
        /// the details are copied only when Loop.Item is the matching XPDL22 type. A mismatched
        /// item leaves a bare loop object with its defaults.
        /// </summary>
        private void setLoopPropertiesToBPMN(BPMN.Activity bpmnActivity, XPDL.Activity xpdlActivity)
        {
            if (xpdlActivity.Loop != null)
            {
                if (xpdlActivity.Loop.LoopType == XPDL.LoopLoopType.Standard)
                {
                    bpmnActivity.LoopType = BPMN.LoopType.Standard;
                    bpmnActivity.StandardLoop = new StandardLoop();
                    if (xpdlActivity.Loop.Item != null && xpdlActivity.Loop.Item is PrireNor.PM.BusinessEntities.XPDL22.LoopStandard)
                    {
                        PrireNor.PM.BusinessEntities.XPDL22.LoopStandard loopStandard = (PrireNor.PM.BusinessEntities.XPDL22.LoopStandard)xpdlActivity.Loop.Item;

                        // Any conversion failure, such as a non-numeric counter, is caught and
                        // stored as 0 so one bad value does not stop the rest of the loop being
                        // loaded.
                        try
                        {
                            bpmnActivity.StandardLoop.LoopCounter = Convert.ToInt32(loopStandard.LoopCounter);
                        }
                        catch
                        {
                            bpmnActivity.StandardLoop.LoopCounter = 0;
                        }

                        try
                        {
                            bpmnActivity.StandardLoop.LoopMaximum = Convert.ToInt32(loopStandard.LoopMaximum);
                        }
                        catch
                        {
                            bpmnActivity.StandardLoop.LoopMaximum = 0;
                        }

                        // Only the first text entry of the condition is used. The BPMN expression
                        // is created only when that entry exists, so LoopCondition stays at its
                        // default when the XPDL condition is missing or empty.
                        if (loopStandard.LoopCondition != null && loopStandard.LoopCondition.Text != null && loopStandard.LoopCondition.Text.Length > 0 && loopStandard.LoopCondition.Text[0] != null)
                        {
                            bpmnActivity.StandardLoop.LoopCondition = new Expression();
                            bpmnActivity.StandardLoop.LoopCondition.ExpressionBody = loopStandard.LoopCondition.Text[0];
                        }

                        bpmnActivity.StandardLoop.TestTime = GetTestTime(loopStandard.TestTime);
                    }
                }
                else if (xpdlActivity.Loop.LoopType == XPDL.LoopLoopType.MultiInstance)
                {
                    bpmnActivity.LoopType = BPMN.LoopType.MultiInstance;
                    bpmnActivity.MultiInstanceLoop = new MultiInstanceLoop();
                    if (xpdlActivity.Loop.Item != null && xpdlActivity.Loop.Item is PrireNor.PM.BusinessEntities.XPDL22.LoopMultiInstance)
                    {
                        PrireNor.PM.BusinessEntities.XPDL22.LoopMultiInstance loopMultiInstance = (PrireNor.PM.BusinessEntities.XPDL22.LoopMultiInstance)xpdlActivity.Loop.Item;

                        // A counter that cannot be converted falls back to 0, the same as in the
                        // standard-loop branch.
                        try
                        {
                            bpmnActivity.MultiInstanceLoop.LoopCounter = Convert.ToInt32(loopMultiInstance.LoopCounter);
                        }
                        catch
                        {
                            bpmnActivity.MultiInstanceLoop.LoopCounter = 0;
                        }

                        // Ordering is set before the flow-condition branch below because that
                        // branch reads the converted BPMN value, not the XPDL one.
                        bpmnActivity.MultiInstanceLoop.MI_Ordering = GetMI_Ordering(loopMultiInstance.MI_Ordering);

                        if (loopMultiInstance.MI_Condition != null && loopMultiInstance.MI_Condition.Text != null && loopMultiInstance.MI_Condition.Text.Length > 0 && loopMultiInstance.MI_Condition.Text[0] != null)
                        {
                            bpmnActivity.MultiInstanceLoop.MI_Condition = new Expression();
                            bpmnActivity.MultiInstanceLoop.MI_Condition.ExpressionBody = loopMultiInstance.MI_Condition.Text[0];
                        }

                        // The flow condition is copied only for parallel ordering. Sequential
                        // instances keep whatever default MultiInstanceLoop has.
                        if (bpmnActivity.MultiInstanceLoop.MI_Ordering != MI_Ordering.Sequential)
                        {
                            bpmnActivity.MultiInstanceLoop.MI_FlowCondition = GetMI_FlowCondition(loopMultiInstance.MI_FlowCondition);

                            // Unlike the other conditions, a Complex flow condition always gets an
                            // Expression object, even when XPDL holds no text. In that case the
                            // body is left unset.
                            if (bpmnActivity.MultiInstanceLoop.MI_FlowCondition == MI_FlowCondition.Complex)
                            {
                                bpmnActivity.MultiInstanceLoop.ComplexMI_FlowCondition = new Expression();
                                if (loopMultiInstance.ComplexMI_FlowCondition != null && loopMultiInstance.ComplexMI_FlowCondition.Text != null && loopMultiInstance.ComplexMI_FlowCondition.Text.Length > 0 && loopMultiInstance.ComplexMI_FlowCondition.Text[0] != null)
                                {
                                    bpmnActivity.MultiInstanceLoop.ComplexMI_FlowCondition.ExpressionBody = loopMultiInstance.ComplexMI_FlowCondition.Text[0];
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Maps the XPDL activity status to the BPMN Status with the same member names; any value
        /// not listed in the switch becomes None.
        /// </summary>
        private Status GetStatus(ActivityStatus status)
        {
            switch (status)
            {
                case ActivityStatus.Ready:
                    return Status.Ready;
                case ActivityStatus.Active:
                    return Status.Active;
                case ActivityStatus.Completed:
                    return Status.Completed;
                case ActivityStatus.Aborted:
                    return Status.Aborted;
                case ActivityStatus.Terminated:
                    return Status.Terminated;
                case ActivityStatus.Suspended:
                    return Status.Suspended;
                case ActivityStatus.None:
                    return Status.None;
                case ActivityStatus.Suspend:
                    return Status.Suspend;
            }
            return Status.None;
        }

        /// <summary>
        /// Returns the BPMN implementation whose enum name equals the given string. The comparison
        /// is case-sensitive, so "WebService" matches only a member spelled exactly that way.
        /// Activities other than service, receive and send tasks always get None, as does a string
        /// with no matching member name.
        /// </summary>
        private BPMN.Implementation SetImplementation(string implementation, BPMN.Activity activity)
        {
            if (activity is ServiceTask || activity is ReceiveTask || activity is SendTask)
            {
                foreach (BPMN.Implementation impl in Enum.GetValues(typeof(BPMN.Implementation)))
                {
                    if (impl.ToString().CompareTo(implementation) == 0)
                    {
                        return impl;
                    }
                }
                
            }

            return BPMN.Implementation.None;
        }
        
        /// <summary>
        /// Linear search of _participantList comparing each participant's Id as a string with id.
        /// It returns the first match, or null when the list is null or nothing matches.
        /// </summary>
        public BPMN.Participant GetParticipant(string id)
        {
            BPMN.Participant ret = null;

            if (_participantList != null)
            {
                foreach (BPMN.Participant participant in _participantList)
                {
                    if (participant.Id.ToString() == id)
                    {
                        ret = participant;
                        break;
                    }
                }
            }
            return ret;
        }
        /// <summary>
        /// Copies the general activity properties first and then the task-specific ones. Both
        /// arguments must be non-null or nothing is done. StartQuantity and CompletionQuantity go
        /// through Convert.ToInt32, so a value that does not fit an int throws here.
        /// </summary>
        private void loadPropertiesBPMN(BPMN.Activity bpmnObject, XPDL.Activity xpdlActivity)
        {
            if (xpdlActivity != null && bpmnObject != null)
            {
                bpmnObject.Status = GetStatus(xpdlActivity.Status);
                bpmnObject.StartQuantity = Convert.ToInt32(xpdlActivity.StartQuantity);
                bpmnObject.CompletionQuantity = Convert.ToInt32(xpdlActivity.CompletionQuantity);

                #region Specific properties
                // Task-specific data is copied only when the BPMN subtype and the XPDL task item
                // agree. For example, a BPMN ServiceTask paired with a TaskSend item matches no
                // branch and keeps its defaults.
                if (xpdlActivity.ActivityItem is XPDL.Implementation)
                {
                    XPDL.Implementation impl = (XPDL.Implementation)xpdlActivity.ActivityItem;
                    if (impl != null && impl.Item is PrireNor.PM.BusinessEntities.XPDL22.Task)
                    {
                        if (bpmnObject is BusinessEntities.BPMN.ServiceTask && ((PrireNor.PM.BusinessEntities.XPDL22.Task)impl.Item).Item is TaskService)
                        {
                            // The XPDL implementation enum is passed as its name string, so
                            // SetImplementation can only match it if the BPMN enum uses the same
                            // member name.
                            TaskService ts = (TaskService)((PrireNor.PM.BusinessEntities.XPDL22.Task)impl.Item).Item;
                            ((BusinessEntities.BPMN.ServiceTask)bpmnObject).Implementation = SetImplementation(ts.Implementation.ToString(), bpmnObject);
                        }
                        else if (bpmnObject is BusinessEntities.BPMN.ReceiveTask && ((PrireNor.PM.BusinessEntities.XPDL22.Task)impl.Item).Item is TaskReceive)
                        {
                            TaskReceive tr = (TaskReceive)((PrireNor.PM.BusinessEntities.XPDL22.Task)impl.Item).Item;
                            ((BusinessEntities.BPMN.ReceiveTask)bpmnObject).Implementation = SetImplementation(tr.Implementation.ToString(), bpmnObject);
                            ((BusinessEntities.BPMN.ReceiveTask)bpmnObject).Instantiate = tr.Instantiate;
                        }
                        else if (bpmnObject is BusinessEntities.BPMN.SendTask && ((PrireNor.PM.BusinessEntities.XPDL22.Task)impl.Item).Item is TaskSend)
                        {
                            TaskSend ts = (TaskSend)((PrireNor.PM.BusinessEntities.XPDL22.Task)impl.Item).Item;
                            ((BusinessEntities.BPMN.SendTask)bpmnObject).Implementation = SetImplementation(ts.Implementation.ToString(), bpmnObject);
                        }
                        else if (bpmnObject is BusinessEntities.BPMN.ScriptTask && ((PrireNor.PM.BusinessEntities.XPDL22.Task)impl.Item).Item is TaskScript)
                        {
                            TaskScript script = (TaskScript)((PrireNor.PM.BusinessEntities.XPDL22.Task)impl.Item).Item;
                            // Only the first text entry of the script is taken; a missing Script
                            // or null Text leaves the BPMN script untouched.
                            if (script.Script != null && script.Script.Text != null)
                            {
                                ((BusinessEntities.BPMN.ScriptTask)bpmnObject).Script = script.Script.Text[0];
                            }
                        }
                    }
                }
                #endregion
            }
        }

        /// <summary>
        /// Walks every workflow process in the package and passes both its top-level activities and
        /// the activities of each of its activity sets to the array overload, skipping any null
        /// collection. The package must have WorkflowProcesses with a WorkflowProcess array.
        /// </summary>
        void processInputAndOutputSets(BusinessEntities.BPMN.BusinessProcessDiagram diagram, BusinessEntities.XPDL.PackageType packageType)
        {
            for (int i = 0; i < packageType.WorkflowProcesses.WorkflowProcess.Length; i++)
            {
                if (packageType.WorkflowProcesses.WorkflowProcess[i].Activities != null &&
                        packageType.WorkflowProcesses.WorkflowProcess[i].Activities.Activity != null)
                {
                    processInputAndOutputSets(diagram, packageType.WorkflowProcesses.WorkflowProcess[i].Activities.Activity);
                }
                if (packageType.WorkflowProcesses.WorkflowProcess[i].ActivitySets != null &&
                        packageType.WorkflowProcesses.WorkflowProcess[i].ActivitySets.ActivitySet != null)
                {
                    foreach (PrireNor.PM.BusinessEntities.XPDL22.ActivitySet activitySet in packageType.WorkflowProcesses.WorkflowProcess[i].ActivitySets.ActivitySet)
                    {
                        if (activitySet.Activities != null && activitySet.Activities.Activity != null)
                        {
                            processInputAndOutputSets(diagram, activitySet.Activities.Activity);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For each XPDL activity, finds the BPMN activity with the same converted id and appends
        /// its input and output sets. Activities with no BPMN counterpart, or whose element is not
        /// an Activity, are skipped. Sets are appended, not replaced, so running this twice over
        /// the same diagram doubles them.
        /// </summary>
        void processInputAndOutputSets(PrireNor.PM.BusinessEntities.BPMN.BusinessProcessDiagram diagram, XPDL.Activity[] activities)
        {
            foreach (XPDL.Activity xpdlActivity in activities)
            {
                PrireNor.PM.BusinessEntities.BPMN.Activity bpmnActivity = diagram.GetElementRecursive(getId(xpdlActivity.Id)) as PrireNor.PM.BusinessEntities.BPMN.Activity;

                if (bpmnActivity != null)
                {
                    if (xpdlActivity.InputSets != null && xpdlActivity.InputSets.InputSet != null)
                    {
                        foreach (PrireNor.PM.BusinessEntities.XPDL22.InputSet xpdlInputSet in xpdlActivity.InputSets.InputSet)
                        {
                            if (xpdlInputSet.Input != null)
                            {
                                // One BPMN input set is made for every XPDL input set that has an
                                // Input array. It is added even when none of its artifacts
                                // resolve, which leaves an empty set on the activity.
                                BPMN.InputSet bpmnInputSet = new BPMN.InputSet();

                                foreach (PrireNor.PM.BusinessEntities.XPDL22.Input xpdlInput in xpdlInputSet.Input)
                                {
                                    BPMN.ArtifactInput bpmnArtifactInput = new BPMN.ArtifactInput();
                                    bpmnArtifactInput.ArtifactRef = diagram.GetElementRecursive(getId(xpdlInput.ArtifactId)) as BPMN.Artifact;
                                    // Inputs whose ArtifactId does not resolve to an Artifact in
                                    // the diagram are dropped without error.
                                    if (bpmnArtifactInput.ArtifactRef != null)
                                    {
                                        bpmnInputSet.ArtifactInputs.Add(bpmnArtifactInput);
                                    }
                                }

                                bpmnActivity.InputSets.Add(bpmnInputSet);
                            }
                        }
                    }

                    if (xpdlActivity.OutputSets != null && xpdlActivity.OutputSets.OutputSet != null)
                    {
                        foreach (PrireNor.PM.BusinessEntities.XPDL22.OutputSet xpdlOutputSet in xpdlActivity.OutputSets.OutputSet)
                        {
                            if (xpdlOutputSet.Output != null)
                            {
                                // Built the same way as input sets: one BPMN output set for each
                                // XPDL output set with an Output array, keeping only outputs whose
                                // artifact is found.
                                BPMN.OutputSet bpmnOutputSet = new BPMN.OutputSet();

                                foreach (PrireNor.PM.BusinessEntities.XPDL22.Output xpdlOutput in xpdlOutputSet.Output)
                                {
                                    BPMN.ArtifactOutput bpmnArtifactOutput = new BPMN.ArtifactOutput();
                                    bpmnArtifactOutput.ArtifactRef = diagram.GetElementRecursive(getId(xpdlOutput.ArtifactId)) as BPMN.Artifact;
                                    if (bpmnArtifactOutput.ArtifactRef != null)
                                    {
                                        bpmnOutputSet.ArtifactOutputs.Add(bpmnArtifactOutput);
                                    }
                                }

                                bpmnActivity.OutputSets.Add(bpmnOutputSet);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Parses a colour string and falls back to white for backgrounds (bg true) or black
        /// otherwise. The same fallback is used when the string is null or parsing fails.
        /// </summary>
        Color GetColor(string color, bool bg)
        {
            try
            {
                if (color == null)
                {
                    if (bg)
                    {
                        return Color.White;
                    }
                    else
                    {
                        return Color.Black;
                    }
                }

                // A comma form is read as red, green and blue with full opacity, so "255,0,0"
                // gives opaque red. Fields past the third are ignored. Fewer than three fields, or
                // a component outside 0 to 255, throws and is caught below.
                if (color.Contains(","))
                {
                    string[] rgb = color.Split(new char[] { ',' });
                    return Color.FromArgb(
                        Convert.ToInt32(rgb[0]),
                        Convert.ToInt32(rgb[1]),
                        Convert.ToInt32(rgb[2])
                        );
                }
                else
                {
                    // A single integer is read as packed ARGB, with alpha in the top byte. For
                    // example, "-16777216" is 0xFF000000, which is opaque black.
                    return Color.FromArgb(Convert.ToInt32(color));
                }
            }
            catch
            {
                if (bg)
                {
                    return Color.White;
                }
                else
                {
                    return Color.Black;
                }
            }
        }

        /// <summary>
        /// Loads the XPDL extended attributes of xpdlObject into the BPMN element. foElem and its
        /// runtime type t can be redirected before use, and the storage target depends on
        /// _applicationType. Application types other than BAM and ProcessDesigner load nothing.
        /// </summary>
        void LoadExtendedAttributes(BusinessEntities.BPMN.BPMNElement foElem, object xpdlObject)
        {
            Type t = foElem.GetType();

            if (this._applicationType == ApplicationType.BusinessActivityMonitorBAM)
            {
                // In BAM mode, a start or intermediate event whose first trigger is a timer has
                // its attributes written onto that TimerEventDetail instead of the event. Both t
                // and foElem are switched so the reflection below reads and sets the trigger's
                // properties.
                if (foElem is BusinessEntities.BPMN.StartEvent)
                {
                    BusinessEntities.BPMN.StartEvent startEvent = (BusinessEntities.BPMN.StartEvent)foElem;
                    if (startEvent.Trigger != null && startEvent.Trigger.Count > 0 && startEvent.Trigger[0] is BusinessEntities.BPMN.TimerEventDetail)
                    {
                        t = startEvent.Trigger[0].GetType();
                        foElem = startEvent.Trigger[0];
                    }

                }

                if (foElem is BusinessEntities.BPMN.IntermediateEvent)
                {
                    BusinessEntities.BPMN.IntermediateEvent intermediateEvent = (BusinessEntities.BPMN.IntermediateEvent)foElem;
                    if (intermediateEvent.Trigger != null && intermediateEvent.Trigger.Count > 0 && intermediateEvent.Trigger[0] is BusinessEntities.BPMN.TimerEventDetail)
                    {
                        t = intermediateEvent.Trigger[0].GetType();
                        foElem = intermediateEvent.Trigger[0];
                    }
                }
            }

            // Only the XPDL types listed here supply attributes. Any other object leaves the array
            // null, and the method then does nothing.
            ExtendedAttribute[] extendedAttributes = null;
            if (xpdlObject is XPDL.Activity)
            {
                extendedAttributes = ((XPDL.Activity)xpdlObject).ExtendedAttributes;
            }
            else if (xpdlObject is ProcessType)
            {
                extendedAttributes = ((ProcessType)xpdlObject).ExtendedAttributes;
            }
            else if (xpdlObject is PrireNor.PM.BusinessEntities.XPDL22.Lane)
            {
                extendedAttributes = ((PrireNor.PM.BusinessEntities.XPDL22.Lane)xpdlObject).ExtendedAttributes;
            }
            else if (xpdlObject is PackageType)
            {
                extendedAttributes = ((PackageType)xpdlObject).ExtendedAttributes;
            }
            else if (xpdlObject is Transition)
            {
                extendedAttributes = ((Transition)xpdlObject).ExtendedAttributes;
            }
            else if (xpdlObject is PrireNor.PM.BusinessEntities.XPDL22.MessageFlow)
            {
                extendedAttributes = ((PrireNor.PM.BusinessEntities.XPDL22.MessageFlow)xpdlObject).ExtendedAttributes;
            }
            else if (xpdlObject is XPDL.Association)
            {
                extendedAttributes = ((XPDL.Association)xpdlObject).ExtendedAttributes;
            }
            else if (xpdlObject is Milestone)
            {
                extendedAttributes = ((Milestone)xpdlObject).ExtendedAttributes;
            }

            if (extendedAttributes != null && extendedAttributes.Length > 0)
            {
                if (this._applicationType == ApplicationType.BusinessActivityMonitorBAM)
                {
                    // Every public property of t is considered. A property is filled only when its
                    // first PropertyAttribute is marked for BAM and an extended attribute with
                    // exactly the property's name has a non-null value.
                    PropertyInfo[] properties = t.GetProperties();
                    foreach (PropertyInfo pi in properties)
                    {
                        object[] attributes = pi.GetCustomAttributes(typeof(BusinessEntities.Common.PropertyAttribute), true);

                        if (attributes.Length > 0 && ((BusinessEntities.Common.PropertyAttribute)attributes[0]).ApplicationType == ApplicationType.BusinessActivityMonitorBAM)
                        {
                            ExtendedAttribute extendedAttribute = GetExtendedAttribute(extendedAttributes, pi.Name);
                            if (extendedAttribute != null && extendedAttribute.Value != null)
                            {
                                // Conversion is chosen by the property's declared type. Properties
                                // of any type not listed below are skipped even when a matching
                                // attribute exists.
                                if (pi.PropertyType == typeof(string))
                                {
                                    pi.SetValue(foElem, extendedAttribute.Value, null);
                                }
                                else if (pi.PropertyType == typeof(BAVersion))
                                {
                                    if (extendedAttribute.Value != null)
                                    {
                                        BAVersion value = new BAVersion();
                                        // The value is pipe-separated in the form
                                        // estimated|lower|upper|active|version. For example
                                        // "30|10|60|True|1.0" gives 30, 10, 60, true and "1.0".
                                        // Empty numeric fields become 0; a value with
                                        // fewer than five fields is skipped.
                                        string[] v = extendedAttribute.Value.Split(new char[] { '|' });
                                        // The Split result is never null, so the real guard is the
                                        // length check for at least five fields.
                                        if (v != null && v.Length > 4)
                                        {
                                            value.BAEstimatedDuration = (string.IsNullOrEmpty(v[0]) ? 0 : Convert.ToInt32(v[0]));
                                            value.BALowerLimit = (string.IsNullOrEmpty(v[1]) ? 0 : Convert.ToInt32(v[1]));
                                            value.BAUpperLimit = (string.IsNullOrEmpty(v[2]) ? 0 : Convert.ToInt32(v[2]));
                                            value.BAIsActive = (v[3] == "True" ? true : false);
                                            value.BANumberVersion = v[4];
                                            pi.SetValue(foElem, value, null);
                                        }
                                    }
                                }
                                else if (pi.PropertyType == typeof(Guid))
                                {
                                    // A value that is not a valid Guid throws FormatException,
                                    // which is not caught in this method and reaches the caller.
                                    Guid guid = new Guid(extendedAttribute.Value);
                                    pi.SetValue(foElem, guid, null);
                                }
                                else if (pi.PropertyType == typeof(int) || pi.PropertyType == typeof(int?))
                                {
                                    // The nullable int case is handled through the same boxed int,
                                    // because reflection assigns an int to an int? property.
                                    pi.SetValue(foElem, Convert.ToInt32(extendedAttribute.Value), null);
                                }
                                else if (pi.PropertyType == typeof(bool) || pi.PropertyType == typeof(bool?))
                                {
                                    // Only the exact string "True" gives true; "true", "1" or any
                                    // other text gives false.
                                    pi.SetValue(foElem, (extendedAttribute.Value == "True" ? true : false), null);
                                }
                            }
                        }
                    }


                    // BASubWorkflowGuid is read separately from the activity's attributes, whether
                    // or not the property carries a BAM tag. An empty value is skipped rather than
                    // parsed.
                    if (foElem is BusinessEntities.BPMN.SubProcess)
                    {
                        extendedAttributes = null;
                        if (xpdlObject is XPDL.Activity)
                        {
                            extendedAttributes = ((XPDL.Activity)xpdlObject).ExtendedAttributes;
                        }

                        if (extendedAttributes != null && extendedAttributes.Length > 0)
                        {
                            ExtendedAttribute extendedAttribute = GetExtendedAttribute(extendedAttributes, "BASubWorkflowGuid");
                            if (extendedAttribute != null && !string.IsNullOrEmpty(extendedAttribute.Value))
                            {
                                ((BusinessEntities.BPMN.SubProcess)foElem).BASubWorkflowGuid = new Guid(extendedAttribute.Value);
                            }
                        }
                    }

                }
                else if (this._applicationType == ApplicationType.ProcessDesigner)
                {
                    // The custom property store is created lazily on first use and then shared by
                    // every later call on this adapter.
                    if (_customProperties == null)
                    {
                        _customProperties = new CustomPropertyManager();
                    }

                    // Definitions are keyed by element type and values by element id. The null
                    // checks that follow show that a missing entry is expected to come back as
                    // null, and it is then created here.
                    ElementPropertyDefinition elemPropDef = _customProperties.PropertyDefinitions[foElem.ElementType];
                    ElementPropertyValues elemPropVal = _customProperties.PropertyValues[foElem.Id];

                    if (elemPropVal == null)
                    {
                        elemPropVal = new ElementPropertyValues(foElem.Id);
                        _customProperties.PropertyValues.Add(elemPropVal);
                    }

                    // Each attribute becomes a text custom property. If no definition exists yet
                    // for the element type, the first attribute creates and registers one, and
                    // later attributes reuse it. When a property with the same name is already
                    // defined, the new Guid is replaced by the existing property's id, so values
                    // from all elements of that type point at one shared definition.
                    foreach (ExtendedAttribute extendedAttribute in extendedAttributes)
                    {
                        CustomProperty customProperty = new CustomProperty();
                        customProperty.CustomPropertyType = CustomPropertyType.Text;
                        customProperty.Name = extendedAttribute.Name;
                        customProperty.Id = Guid.NewGuid();

                        if (elemPropDef == null)
                        {
                            elemPropDef = new ElementPropertyDefinition();
                            elemPropDef.ElementType = foElem.ElementType;
                            elemPropDef.CustomProperties.Add(customProperty);
                            _customProperties.AddElement(elemPropDef);
                        }
                        else if (elemPropDef.ExistCustomPropertyByName(customProperty))
                        {
                            customProperty.Id = elemPropDef.GetIdCustomProperty(customProperty);
                        }
                        else
                        {
                            elemPropDef.CustomProperties.Add(customProperty);
                        }

                        // Values are always appended, so loading the same element twice records
                        // each attribute value twice under its id.
                        CustomPropertyValue value = new CustomPropertyValue();
                        value.Content = extendedAttribute.Value;
                        value.CustomPropertyId = customProperty.Id;

                        elemPropVal.Values.Add(value);
                    }
                }
            }

        }
        /// <summary>
        /// Returns the first attribute whose Name equals name exactly, with case-sensitive
        /// comparison. It returns null for a null or empty array or when no attribute matches.
        /// </summary>
        private ExtendedAttribute GetExtendedAttribute(ExtendedAttribute[] extendedAttributes, string name)
        {
            if (extendedAttributes != null && extendedAttributes.Length > 0)
            {
                foreach (ExtendedAttribute attr in extendedAttributes)
                {
                    if (attr.Name == name)
                    {
                        return attr;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Always returns a new Expression. For a null XPDL expression neither the language nor the
        /// body is set. Otherwise the body is the first text entry, or an empty string when there
        /// is no text.
        /// </summary>
        private Expression createBpmnExpression(ExpressionType xpdlExpression)
        {
            Expression expression = new Expression();

            if (xpdlExpression != null)
            {
                expression.ExpressionLanguage = xpdlExpression.ScriptGrammar;
                if (xpdlExpression.Text != null && xpdlExpression.Text.Length > 0)
                {
                    expression.ExpressionBody = xpdlExpression.Text[0];
                }
                else
                {
                    expression.ExpressionBody = string.Empty;
                }
            }
            return expression;
        }

        /// <summary>
        /// Copies the trigger's time cycle into the BPMN timer expression. A null or empty cycle
        /// leaves the expression untouched, and timerEventDetail.TimeCycle must already exist.
        /// </summary>
        private static void SetTimeCycle(TimerEventDetail timerEventDetail, TriggerTimer triggerTimer)
        {
            if (string.IsNullOrEmpty(triggerTimer.TimeCycle))
            {
                return;
            }

            if (!triggerTimer.TimeCycle.StartsWith("R"))
            {
                // Todavía se usa el viejo formato, se convierte a ISO 8601 
                var parts = triggerTimer.TimeCycle.Split(' ');
                // The old form is read as a cycle value and a type separated by a space. The
                // converted string is written back into triggerTimer as well, so the XPDL object
                // is changed in place.
                var cycle = parts[0];
                var type = parts[1];
                triggerTimer.TimeCycle = BPMN20ModelUtil.GetISO8601TimeSpan(cycle, type);
            }

            timerEventDetail.TimeCycle.ExpressionBody = triggerTimer.TimeCycle;
        }
    }
}
