/*
 * Converts BPMN model objects into XPDL entities and reads an XPDL package header back into a
 * diagram. saveBPMNProperties fills in task implementation, status and loop settings on an XPDL
 * activity that already exists. It uses GetActivityStatus, GetImplementation and the loop enum
 * mappers to translate each value. SaveExtendedAttributes emits name/value metadata, and the
 * shared fields _applicationType and _extendedAttributes decide which of its two strategies runs.
 * processPackageHeader works in the other direction, using getId and ProcessModifications to fill
 * a BusinessProcessDiagram from a PackageType.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.BPMN;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.Documentation;
using PrireNor.PM.BusinessEntities.XPDL;
using Transition = PrireNor.PM.BusinessEntities.XPDL.Transition;
using Activity = PrireNor.PM.BusinessEntities.XPDL.Activity;
using BPMN = PrireNor.PM.BusinessEntities.BPMN;
using Common = PrireNor.PM.BusinessEntities.Common;
using ExtendedAttribute = PrireNor.PM.BusinessEntities.XPDL22.ExtendedAttribute;
using Implementation = PrireNor.PM.BusinessEntities.XPDL.Implementation;
using InputSet = PrireNor.PM.BusinessEntities.XPDL.InputSet;
using Modification = PrireNor.PM.BusinessEntities.XPDL.Modification;
using OutputSet = PrireNor.PM.BusinessEntities.XPDL.OutputSet;
using Task = PrireNor.PM.BusinessEntities.XPDL22.Task;
using ExpressionType = PrireNor.PM.BusinessEntities.XPDL22.ExpressionType;
using Input = PrireNor.PM.BusinessEntities.XPDL22.Input;
using InputSets = PrireNor.PM.BusinessEntities.XPDL.InputSets;
using Loop = PrireNor.PM.BusinessEntities.XPDL22.Loop;
using LoopMultiInstance = PrireNor.PM.BusinessEntities.XPDL22.LoopMultiInstance;
using LoopStandard = PrireNor.PM.BusinessEntities.XPDL22.LoopStandard;
using Output = PrireNor.PM.BusinessEntities.XPDL22.Output;
using OutputSets = PrireNor.PM.BusinessEntities.XPDL.OutputSets;
using TaskReceive = PrireNor.PM.BusinessEntities.XPDL22.TaskReceive;
using TaskSend = PrireNor.PM.BusinessEntities.XPDL22.TaskSend;
using StartEvent = PrireNor.PM.BusinessEntities.BPMN.StartEvent;
using IntermediateEvent = PrireNor.PM.BusinessEntities.BPMN.IntermediateEvent;
using ApplicationType = PrireNor.PM.BusinessEntities.ApplicationType;

namespace PrireNor.PM.Persistence.BackwardCompatibility
{
    public partial class BPMNXPDL21Adapter
    {
        /// <summary>
        /// Mirrors the BPMN activity's input and output sets onto the XPDL activity. Each artifact
        /// input or output with a non-null ArtifactRef becomes one XPDL Input or Output carrying
        /// the artifact Id as a string. Entries with a null ref are skipped, so a set can end up
        /// with an empty array. When the BPMN activity has no sets of a kind, the matching XPDL
        /// property is left as it was rather than cleared.
        /// </summary>
        private void setInputAndOutputSets(Activity xpdlActivity, BPMN.Activity bpmnActivity)
        {
            if (bpmnActivity.InputSets.Count > 0)
            {
                List<InputSet> inputSets = new List<InputSet>();

                foreach (BPMN.InputSet bpmnInputSet in bpmnActivity.InputSets)
                {
                    List<Input> inputs = new List<Input>();

                    foreach (ArtifactInput artifactInput in bpmnInputSet.ArtifactInputs)
                    {
                        if (artifactInput.ArtifactRef != null)
                        {
                            Input input = new Input();
                            input.ArtifactId = artifactInput.ArtifactRef.Id.ToString();
                            inputs.Add(input);
                        }
                    }

                    // One XPDL InputSet is produced per BPMN set, in the same order, even when
                    // every artifact in that set was skipped.
                    InputSet inputSet = new InputSet();
                    inputSet.Input = inputs.ToArray();
                    inputSets.Add(inputSet);
                }

                // Any InputSets object already on the XPDL activity is replaced as a whole, not
                // merged.
                xpdlActivity.InputSets = new InputSets();
                xpdlActivity.InputSets.InputSet = inputSets.ToArray();
            }

            if (bpmnActivity.OutputSets.Count > 0)
            {
                List<OutputSet> outputSets = new List<OutputSet>();

                foreach (BPMN.OutputSet bpmnOutputSet in bpmnActivity.OutputSets)
                {
                    List<Output> outputs = new List<Output>();

                    foreach (ArtifactOutput artifactOutput in bpmnOutputSet.ArtifactOutputs)
                    {
                        if (artifactOutput.ArtifactRef != null)
                        {
                            Output output = new Output();
                            output.ArtifactId = artifactOutput.ArtifactRef.Id.ToString();
                            outputs.Add(output);
                        }
                    }

                    OutputSet outputSet = new OutputSet();
                    outputSet.Output = outputs.ToArray();
                    outputSets.Add(outputSet);
                }

                // As with inputs, existing OutputSets are replaced, and the BPMN set order is
                // kept.
                xpdlActivity.OutputSets = new OutputSets();
                xpdlActivity.OutputSets.OutputSet = outputSets.ToArray();
            }
        }

        #region Saving Meta-data

        /// <summary>
        /// Produces the XPDL extended attributes for one element in one of two ways. PrireNor mode
        /// reflects over the element's public properties tagged with a PrireNor PropertyAttribute.
        /// OtherSoftware mode takes the attributes defined by the schema and fills in the values
        /// stored for this element's Id. Any other application type, or OtherSoftware with no
        /// _extendedAttributes, yields an empty array.
        /// </summary>
        private ExtendedAttribute[] SaveExtendedAttributes(BPMNElement bpmnElement)
        {
            List<ExtendedAttribute> xpdlExtendedAttributes = new List<ExtendedAttribute>();

            if (_applicationType == ApplicationType.PrireNor)
            {
                // The type whose properties are scanned starts as the element's runtime type, but
                // it may be swapped for a timer trigger below.
                Type type = bpmnElement.GetType();

                // For a start event whose first trigger is a TimerEventDetail, both the scanned
                // type and the instance switch to that trigger. The timer's tagged properties are
                // then saved in place of the event's own.
                if (bpmnElement is StartEvent)
                {
                    StartEvent start = (StartEvent) bpmnElement;

                    if (start.Trigger != null && start.Trigger.Count > 0 && start.Trigger[0] is TimerEventDetail)
                    {
                        type = start.Trigger[0].GetType();
                        bpmnElement = start.Trigger[0];
                    }
                }
                // This does the same redirection for intermediate events. It tests the possibly
                // reassigned bpmnElement, so a start event that was already switched to its timer
                // does not match here.
                if (bpmnElement is IntermediateEvent)
                {
                    IntermediateEvent start = (IntermediateEvent) bpmnElement;

                    if (start.Trigger != null && start.Trigger.Count > 0 && start.Trigger[0] is TimerEventDetail)
                    {
                        type = start.Trigger[0].GetType();
                        bpmnElement = start.Trigger[0];
                    }
                }
                PropertyInfo[] lstElementProperties = type.GetProperties();

                foreach (PropertyInfo element in lstElementProperties)
                {
                    // Inherited attributes are included (inherit: true), and only the first
                    // PropertyAttribute on a property is consulted for its application type.
                    PropertyAttribute[] tags =
                        (PropertyAttribute[]) element.GetCustomAttributes(typeof(PropertyAttribute), true);

                    if (tags.Length > 0 && tags[0].ApplicationType == ApplicationType.PrireNor)
                    {
                        ExtendedAttribute xpdlExtendedAttribute = new ExtendedAttribute();
                        xpdlExtendedAttribute.Name = element.Name;

                        // A null property value leaves Value unset, so the later emptiness check
                        // drops that attribute.
                        if (element.GetValue(bpmnElement, null) != null)
                        {
                            // Values are serialized by declared property type; a tagged property
                            // of any type not listed here gets no Value and is therefore not
                            // written.
                            if (element.PropertyType == typeof(string))
                            {
                                xpdlExtendedAttribute.Value = element.GetValue(bpmnElement, null).ToString();
                            }
                            else if (element.PropertyType == typeof(BAVersion))
                            {
                                BAVersion vers = element.GetValue(bpmnElement, null) as BAVersion;

                                if (vers != null)
                                {
                                    // BAVersion is flattened into five '|'-separated parts. For
                                    // example, parts printing as 5, 1, 10, True and 2 give
                                    // "5|1|10|True|2".
                                    xpdlExtendedAttribute.Value = vers.BAEstimatedDuration + "|" + vers.BALowerLimit
                                                                  + "|" + vers.BAUpperLimit + "|" + vers.BAIsActive
                                                                  + "|" + vers.BANumberVersion;
                                }
                            }
                            else if (element.PropertyType == typeof(Guid))
                            {
                                Guid guid = (Guid)element.GetValue(bpmnElement, null);
                                xpdlExtendedAttribute.Value = guid.ToString();
                            }
                            else if (element.PropertyType == typeof(int) || element.PropertyType == typeof(int?))
                            {
                                // For int? the non-null value arrives boxed as an int, so ToString
                                // gives its plain number; nulls were already filtered above.
                                xpdlExtendedAttribute.Value = element.GetValue(bpmnElement, null).ToString();
                            }
                            else if (element.PropertyType == typeof(bool) || element.PropertyType == typeof(bool?))
                            {
                                // Booleans are written through ToString, which gives "True" or
                                // "False".
                                xpdlExtendedAttribute.Value = element.GetValue(bpmnElement, null).ToString();
                            }
                        }
                        // Empty strings are dropped as well as nulls, so a string property set to
                        // "" produces no attribute in this mode.
                        if (!String.IsNullOrEmpty(xpdlExtendedAttribute.Value))
                        {
                            xpdlExtendedAttributes.Add(xpdlExtendedAttribute);
                        }
                    }
                }

                // A sub-process's BASubWorkflowGuid is added under a fixed name, separately from
                // the tagged-property scan, and only when it is not Guid.Empty.
                if (bpmnElement is SubProcess)
                {
                    SubProcess subProcess = (SubProcess) bpmnElement;
                    if (subProcess.BASubWorkflowGuid != Guid.Empty)
                    {
                        ExtendedAttribute xpdlExtendedAttribute = new ExtendedAttribute();
                        xpdlExtendedAttribute.Name = "BASubWorkflowGuid";
                        xpdlExtendedAttribute.Value = subProcess.BASubWorkflowGuid.ToString();
                        xpdlExtendedAttributes.Add(xpdlExtendedAttribute);
                    }
                }
            }
            else if (_applicationType == ApplicationType.OtherSoftware && _extendedAttributes != null)
            {
                // The schema gives the attribute definitions for this element's kind, and
                // _extendedAttributes holds the values entered for this particular element, looked
                // up by its Id.
                ExtendedAttributeCollection<BPMN.ElementType> schemaExtendedAttributes =
                    GetExtendedAttributes(bpmnElement);
                ElementAttributeValues attVal = _extendedAttributes.GetElementValues(bpmnElement.Id);

                if (schemaExtendedAttributes != null && attVal != null)
                {
                    // The schema collection is cast to a List of attribute definitions so it can
                    // be enumerated here.
                    foreach (
                        ExtendedAttribute<BPMN.ElementType> item in
                            ((List<ExtendedAttribute<BPMN.ElementType>>) schemaExtendedAttributes))
                    {
                        // The stored value is found by the definition's Id, and definitions with
                        // no stored value are skipped by the null check below.
                        ExtendedAttributeValue extendedAttVal = attVal.Values[item.Id];

                        if (extendedAttVal != null)
                        {
                            ExtendedAttribute xpdlExtendedAttribute = new ExtendedAttribute();
                            xpdlExtendedAttribute.Name = item.Name;
                            // Value starts as the raw content, so null or empty content is carried
                            // through unchanged.
                            xpdlExtendedAttribute.Value = extendedAttVal.Content;

                            if (!String.IsNullOrEmpty(extendedAttVal.Content))
                            {
                                // For File attributes only the text after the last backslash is
                                // kept; "dir\sub\plan.pdf" becomes "plan.pdf", and content without
                                // a backslash stays whole.
                                if (item.AttributeType == ExtendedAttributeType.File)
                                {
                                    string[] vals = extendedAttVal.Content.Split('\\');
                                    xpdlExtendedAttribute.Value = vals[vals.Length - 1];
                                }
                                // A trailing '|' is dropped so the stored value has no separator
                                // at the end, e.g. "a|b|" is written as "a|b". A file value ending
                                // in a backslash leaves an empty last segment, so the length is
                                // checked first.
                                if (xpdlExtendedAttribute.Value.Length > 0 && xpdlExtendedAttribute.Value[xpdlExtendedAttribute.Value.Length - 1].CompareTo('|') == 0)
                                {
                                    xpdlExtendedAttribute.Value =
                                        xpdlExtendedAttribute.Value.Remove(
                                        xpdlExtendedAttribute.Value.Length - 1);
                                }
                            }
                            // Unlike the PrireNor branch, an attribute is added even when its
                            // content is null or empty.
                            xpdlExtendedAttributes.Add(xpdlExtendedAttribute);
                        }
                    }
                }
            }

            return xpdlExtendedAttributes.ToArray();
        }
        #endregion

        #region Helpers

        /// <summary>
        /// Maps a BPMN Status to the XPDL ActivityStatus member of the same name. Any value not
        /// listed falls back to None.
        /// </summary>
        private ActivityStatus GetActivityStatus(PrireNor.PM.BusinessEntities.BPMN.Status status)
        {
            switch (status)
            {
                case PrireNor.PM.BusinessEntities.BPMN.Status.Aborted:
                    return ActivityStatus.Aborted;

                case PrireNor.PM.BusinessEntities.BPMN.Status.Aborting:
                    return ActivityStatus.Aborting;

                case PrireNor.PM.BusinessEntities.BPMN.Status.Active:
                    return ActivityStatus.Active;

                case PrireNor.PM.BusinessEntities.BPMN.Status.Cancelled:
                    return ActivityStatus.Cancelled;

                case PrireNor.PM.BusinessEntities.BPMN.Status.Completed:
                    return ActivityStatus.Completed;

                case PrireNor.PM.BusinessEntities.BPMN.Status.Completing:
                    return ActivityStatus.Completing;

                case PrireNor.PM.BusinessEntities.BPMN.Status.None:
                    return ActivityStatus.None;

                case PrireNor.PM.BusinessEntities.BPMN.Status.Ready:
                    return ActivityStatus.Ready;

                default:
                    return ActivityStatus.None;
            }
        }

        /// <summary>
        /// Finds the member of the XPDL implementation enum for the task kind (receive, service or
        /// send) whose name equals the given string, and returns it boxed. It returns null when the
        /// activity is none of those kinds or no name matches. Callers pass the BPMN enum's
        /// ToString(), so a match depends on the two enums sharing member names.
        /// </summary>
        private object GetImplementation(string implementation, PrireNor.PM.BusinessEntities.BPMN.Activity activity)
        {
            object res = null;
            if (activity is PrireNor.PM.BusinessEntities.BPMN.ReceiveTask)
            {
                foreach (TaskReceiveImplementation xpdlValue in Enum.GetValues(typeof(TaskReceiveImplementation)))
                {
                    // String.CompareTo returns 0 only for text that compares equal, and the loop
                    // stops at the first member found.
                    if (xpdlValue.ToString().CompareTo(implementation) == 0)
                    {
                        res = xpdlValue;
                        break;
                    }
                }
            }
            if (activity is PrireNor.PM.BusinessEntities.BPMN.ServiceTask)
            {
                foreach (TaskServiceImplementation xpdlValue in Enum.GetValues(typeof(TaskServiceImplementation)))
                {
                    if (xpdlValue.ToString().CompareTo(implementation) == 0)
                    {
                        res = xpdlValue;
                        break;
                    }
                }
            }
            if (activity is PrireNor.PM.BusinessEntities.BPMN.SendTask)
            {
                foreach (TaskSendImplementation xpdlValue in Enum.GetValues(typeof(TaskSendImplementation)))
                {
                    if (xpdlValue.ToString().CompareTo(implementation) == 0)
                    {
                        res = xpdlValue;
                        break;
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Translates the BPMN multi-instance flow condition by name. Unrecognized values become
        /// All.
        /// </summary>
        private LoopMultiInstanceMI_FlowCondition GetLoopMultiInstanceMI_FlowCondition(
            MI_FlowCondition condition)
        {
            switch (condition)
            {
                case MI_FlowCondition.All:
                    return LoopMultiInstanceMI_FlowCondition.All;

                case MI_FlowCondition.Complex:
                    return LoopMultiInstanceMI_FlowCondition.Complex;

                case MI_FlowCondition.None:
                    return LoopMultiInstanceMI_FlowCondition.None;

                case MI_FlowCondition.One:
                    return LoopMultiInstanceMI_FlowCondition.One;

                default:
                    return LoopMultiInstanceMI_FlowCondition.All;
            }
        }

        /// <summary>
        /// Translates the BPMN multi-instance ordering. Any value other than Parallel or Sequential
        /// becomes Sequential.
        /// </summary>
        private LoopMultiInstanceMI_Ordering GetLoopMultiInstanceMI_Ordering(MI_Ordering ordering)
        {
            switch (ordering)
            {
                case MI_Ordering.Parallel:
                    return LoopMultiInstanceMI_Ordering.Parallel;

                case MI_Ordering.Sequential:
                    return LoopMultiInstanceMI_Ordering.Sequential;

                default:
                    return LoopMultiInstanceMI_Ordering.Sequential;
            }
        }

        /// <summary>
        /// Translates the BPMN loop test time to the XPDL enum, whose members are upper-case.
        /// Unrecognized values become AFTER.
        /// </summary>
        private LoopStandardTestTime GetLoopStandardTestTime(TestTime testTime)
        {
            switch (testTime)
            {
                case TestTime.Before:
                    return LoopStandardTestTime.BEFORE;

                case TestTime.After:
                    return LoopStandardTestTime.AFTER;

                default:
                    return LoopStandardTestTime.AFTER;
            }
        }

        /// <summary>
        /// Writes the BPMN activity's runtime settings onto an XPDL activity that was already
        /// built. It acts only when both arguments are non-null and bpmnObject is an Activity. For
        /// the service, receive, send and script branches, xpdlActivity.ActivityItem must be an
        /// Implementation, and when it holds a Task, that Task's Item must already be the XPDL task
        /// type matching the BPMN task kind, or the casts fail.
        /// </summary>
        private void saveBPMNProperties(FlowObject bpmnObject, Activity xpdlActivity)
        {
            if (xpdlActivity != null && bpmnObject != null && bpmnObject is BPMN.Activity)
            {
                PrireNor.PM.BusinessEntities.BPMN.Activity activity = (PrireNor.PM.BusinessEntities.BPMN.Activity) bpmnObject;

                // Start and completion quantities are stored as strings in XPDL.
                xpdlActivity.StartQuantity = activity.StartQuantity.ToString();
                xpdlActivity.Status = GetActivityStatus(activity.Status);
                xpdlActivity.CompletionQuantity = activity.CompletionQuantity.ToString();

                if (activity is ServiceTask)
                {
                    if (((Implementation) xpdlActivity.ActivityItem).Item is Task)
                    {
                        Task task = (Task) ((Implementation) xpdlActivity.ActivityItem).Item;
                        TaskService toBeChangedTaskService = (TaskService) task.Item;

                        // The implementation travels by enum name: the BPMN value's ToString() is
                        // looked up in the XPDL enum by GetImplementation and then unboxed.
                        toBeChangedTaskService.Implementation =
                            (TaskServiceImplementation)
                            GetImplementation(
                                ((PrireNor.PM.BusinessEntities.BPMN.ServiceTask) activity).Implementation.ToString(),
                                activity);
                    }
                }
                else if (activity is ReceiveTask)
                {
                    if (((Implementation) xpdlActivity.ActivityItem).Item is Task)
                    {
                        Task task =
                            (Task) ((Implementation) xpdlActivity.ActivityItem).Item;
                        TaskReceive toBeChangedTaskReceive =
                            (TaskReceive) task.Item;

                        toBeChangedTaskReceive.Implementation =
                            (TaskReceiveImplementation) GetImplementation(
                                                            ((PrireNor.PM.BusinessEntities.BPMN.ReceiveTask) activity).
                                                                Implementation.
                                                                ToString(), activity);
                        // Receive tasks also carry the Instantiate flag over as is.
                        toBeChangedTaskReceive.Instantiate =
                            ((PrireNor.PM.BusinessEntities.BPMN.ReceiveTask) activity).Instantiate;
                    }
                }
                else if (activity is SendTask)
                {
                    if (((Implementation) xpdlActivity.ActivityItem).Item is Task)
                    {
                        Task task = (Task) ((Implementation) xpdlActivity.ActivityItem).Item;
                        TaskSend toBeChangedTaskSend = (TaskSend) task.Item;

                        toBeChangedTaskSend.Implementation =
                            (TaskSendImplementation)
                            GetImplementation(((PrireNor.PM.BusinessEntities.BPMN.SendTask) activity).Implementation.ToString(),
                                              activity);
                    }
                }
                else if (activity is ScriptTask)
                {
                    if (((Implementation) xpdlActivity.ActivityItem).Item is Task)
                    {
                        Task task = (Task) ((Implementation) xpdlActivity.ActivityItem).Item;
                        TaskScript toBeChangedTaskScript = (TaskScript) task.Item;

                        // The script text is filled in only when the XPDL task has no Script yet,
                        // so a script already present on the XPDL side is kept.
                        if (toBeChangedTaskScript.Script == null)
                        {
                            toBeChangedTaskScript.Script = new ExpressionType();
                            if (toBeChangedTaskScript.Script.Text == null)
                            {
                                toBeChangedTaskScript.Script.Text = new[] {((ScriptTask) activity).Script};
                            }
                        }
                    }
                }

                // A Loop object is created only when none exists. An existing Loop is reused and
                // updated only if its Item is the matching kind, so a loop of the other kind is
                // left untouched.
                if (activity.LoopType == LoopType.Standard)
                {
                    if(xpdlActivity.Loop == null)
                    {
                        xpdlActivity.Loop = new Loop();
                        xpdlActivity.Loop.LoopType = LoopLoopType.Standard;
                        xpdlActivity.Loop.Item = new LoopStandard();
                    }
                    if (xpdlActivity.Loop.Item != null && xpdlActivity.Loop.Item is LoopStandard)
                    {
                        LoopStandard loopStandard = (LoopStandard) xpdlActivity.Loop.Item;
                        if (activity.StandardLoop != null)
                        {
                            // The counter and maximum are written as strings, and the test time
                            // goes through GetLoopStandardTestTime.
                            loopStandard.LoopCounter = activity.StandardLoop.LoopCounter.ToString();
                            loopStandard.LoopMaximum = activity.StandardLoop.LoopMaximum.ToString();
                            loopStandard.TestTime = GetLoopStandardTestTime(activity.StandardLoop.TestTime);
                        }
                        // These two checks guarantee that a condition object with a Text array
                        // exists, so index 0 can be assigned below.
                        if (loopStandard.LoopCondition == null)
                        {
                            loopStandard.LoopCondition = new ExpressionType();
                        }
                        if (loopStandard.LoopCondition.Text == null)
                        {
                            loopStandard.LoopCondition.Text = new string[1];
                        }
                        if (activity.StandardLoop != null && activity.StandardLoop.LoopCondition != null)
                        {
                            // The condition body is copied only when the BPMN loop defines a
                            // condition; otherwise Text[0] keeps whatever it held.
                            loopStandard.LoopCondition.Text[0] = activity.StandardLoop.LoopCondition.ExpressionBody;
                        }
                    }
                }
                else if (activity.LoopType == LoopType.MultiInstance)
                {
                    if(xpdlActivity.Loop == null)
                    {
                        xpdlActivity.Loop = new Loop();
                        xpdlActivity.Loop.LoopType = LoopLoopType.MultiInstance;
                        xpdlActivity.Loop.Item = new LoopMultiInstance();
                    }
                    if (xpdlActivity.Loop.Item != null && xpdlActivity.Loop.Item is LoopMultiInstance)
                    {
                        LoopMultiInstance loopMulti = (LoopMultiInstance) xpdlActivity.Loop.Item;
                        if (activity.MultiInstanceLoop != null)
                        {
                            // Counter and ordering are copied first because the ordering read back
                            // a few lines below decides whether flow conditions are written.
                            loopMulti.LoopCounter = activity.MultiInstanceLoop.LoopCounter.ToString();
                            loopMulti.MI_Ordering = GetLoopMultiInstanceMI_Ordering(activity.MultiInstanceLoop.MI_Ordering);
                        }
                        // As for standard loops, an MI_Condition with a Text array is ensured
                        // before its first slot is filled.
                        if (loopMulti.MI_Condition == null)
                        {
                            loopMulti.MI_Condition = new ExpressionType();
                        }
                        if (loopMulti.MI_Condition.Text == null)
                        {
                            loopMulti.MI_Condition.Text = new string[1];
                        }
                        if (activity.MultiInstanceLoop != null && activity.MultiInstanceLoop.MI_Condition != null)
                        {
                            loopMulti.MI_Condition.Text[0] = activity.MultiInstanceLoop.MI_Condition.ExpressionBody;
                        }
                        // Flow conditions apply only to parallel ordering; for sequential
                        // ordering, MI_FlowCondition and ComplexMI_FlowCondition are not touched.
                        if (loopMulti.MI_Ordering == LoopMultiInstanceMI_Ordering.Parallel)
                        {
                            if (activity.MultiInstanceLoop != null)
                            {
                                loopMulti.MI_FlowCondition =
                                    GetLoopMultiInstanceMI_FlowCondition(
                                        activity.MultiInstanceLoop.MI_FlowCondition);
                            }
                            // When the flow condition is Complex, a fresh expression with a single
                            // text slot replaces any previous one, and it is filled only if the
                            // BPMN loop supplies a complex condition.
                            if (loopMulti.MI_FlowCondition == LoopMultiInstanceMI_FlowCondition.Complex)
                            {
                                loopMulti.ComplexMI_FlowCondition = new ExpressionType();
                                loopMulti.ComplexMI_FlowCondition.Text = new string[1];
                                if (activity.MultiInstanceLoop != null && activity.MultiInstanceLoop.ComplexMI_FlowCondition != null)
                                {
                                    loopMulti.ComplexMI_FlowCondition.Text[0] =
                                        activity.MultiInstanceLoop.ComplexMI_FlowCondition.ExpressionBody;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Always returns a new, non-null expression. A null input gives an empty one, and Text is
        /// set only for a non-empty body, so a grammar can be present without any text.
        /// </summary>
        private ExpressionType createXpdlExpression(BPMN.Expression bpmnExpression)
        {
            ExpressionType xpdlExpression = new ExpressionType();

            if (bpmnExpression != null)
            {
                xpdlExpression.ScriptGrammar = bpmnExpression.ExpressionLanguage;
                if (!String.IsNullOrEmpty(bpmnExpression.ExpressionBody))
                {
                    xpdlExpression.Text = new[] {bpmnExpression.ExpressionBody};
                }
            }
            return xpdlExpression;
        }

        /// <summary>
        /// Builds one XPDL modification per BPMN entry, in list order, keeping the user name.
        /// XmlConvert with Utc mode converts the date to UTC and writes it in XML date-time form
        /// with a trailing Z.
        /// </summary>
        private Modification[] CreateModifications(List<Common.Modification> bpmnModifications)
        {
            ArrayList modifications = new ArrayList();

            foreach (Common.Modification bpmnModification in bpmnModifications)
            {
                Modification xpdlModification = new Modification();
                xpdlModification.Date = XmlConvert.ToString(bpmnModification.Date, XmlDateTimeSerializationMode.Utc);
                xpdlModification.UserName = bpmnModification.UserName;
                modifications.Add(xpdlModification);
            }
            return ((Modification[]) (modifications.ToArray(typeof(Modification))));
        }

        /// <summary>
        /// Fills the diagram's identity, history, dates, documentation, author and version from an
        /// XPDL package. Modifications are cleared first, so calling this again on the same diagram
        /// replaces the list rather than adding to it.
        /// </summary>
        private void processPackageHeader(BusinessProcessDiagram diagram, PackageType packageType)
        {
            diagram.Id = getId(packageType.Id);
            diagram.Name = packageType.Name;
            diagram.HasUnicodeChars = packageType.HasUnicodeChars;

            diagram.Modifications.Clear();
            if (packageType.PackageHeader.Modifications != null)
            {
                diagram.Modifications.AddRange(ProcessModifications(
                                                   packageType.PackageHeader.Modifications.Modification));
            }
            try
            {
                // The first parse uses the current culture. If that throws, the ISO form is tried
                // as local time. If both throw, including when Created is missing, the current
                // time is used, so this step never raises.
                diagram.CreationDate = Convert.ToDateTime(packageType.PackageHeader.Created.Value);
            }
            catch (Exception)
            {
                try
                {
                    diagram.CreationDate = XmlConvert.ToDateTime(packageType.PackageHeader.Created.Value,
                                                                 XmlDateTimeSerializationMode.Local);
                }
                catch (Exception)
                {
                    diagram.CreationDate = DateTime.Now;
                }
            }
            // A modification date that cannot be read is ignored, and the diagram keeps its
            // existing ModificationDate entries.
            try
            {
                if (packageType.PackageHeader.ModificationDate != null && packageType.PackageHeader.ModificationDate.Value != null)
                {
                    DateTime modDate = XmlConvert.ToDateTime(packageType.PackageHeader.ModificationDate.Value,
                                                             XmlDateTimeSerializationMode.Local);
                    // The parsed date is added to diagram.ModificationDate.
                    diagram.ModificationDate.Add(modDate);
                }
            }
            catch (Exception)
            {
            }
            if (packageType.PackageHeader != null)
            {
                if (packageType.PackageHeader.Documentation != null)
                {
                    diagram.Documentation = packageType.PackageHeader.Documentation.Value;
                }
                diagram.CreationVersion =
                    (packageType.PackageHeader.CreationVersion == null ||
                     packageType.PackageHeader.CreationVersion.Length == 0) ? "2.5.1.1" : packageType.PackageHeader.CreationVersion;
            }
            // Author and Version are both reset to empty, so a package with no RedefinableHeader
            // leaves "" and not values from an earlier load.
            diagram.Author = diagram.Version = string.Empty;
            if (packageType.RedefinableHeader != null)
            {
                if (packageType.RedefinableHeader.Author != null)
                {
                    diagram.Author = packageType.RedefinableHeader.Author.Value;
                }
                if (packageType.RedefinableHeader.Version != null)
                {
                    diagram.Version = packageType.RedefinableHeader.Version.Value;
                }
            }
            // IsOnlyOneProcess is only ever set to true here and is never reset to false, so it
            // changes only when the flag is both present and true.
            if (packageType.OnlyOneProcessSpecified)
            {
                if (packageType.OnlyOneProcess)
                {
                    diagram.IsOnlyOneProcess = true;
                }
            }
        }
        #endregion
    }
}
