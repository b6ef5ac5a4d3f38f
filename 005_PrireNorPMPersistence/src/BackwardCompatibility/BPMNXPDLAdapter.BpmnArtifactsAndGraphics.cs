/*
 * Builds BPMN diagram objects from a parsed XPDL package. It creates artifacts, copies node and
 * connector graphics, and links tasks, subprocesses and link events to each other. Every XPDL id
 * goes through getId. That method returns Guid-formatted ids as they are and maps any other id to
 * one generated Guid, kept in the shared _relationId dictionary. The relate methods use that same
 * dictionary to turn XPDL reference strings into Guid strings. They then search the diagram's
 * elements by Guid, so they only link elements already added under ids from getId. A few helpers
 * go the other way, writing BPMN loop types into XPDL activities, or map XPDL loop enums into BPMN
 * values.
 */
using System;
using System.Collections.Generic;
using PrireNor.PM.BusinessEntities.XPDL;
using PrireNor.PM.BusinessEntities.BPMN;
using PrireNor.PM.BusinessEntities.Common;
using Activity = PrireNor.PM.BusinessEntities.XPDL.Activity;
using Artifact = PrireNor.PM.BusinessEntities.XPDL22.Artifact;
using DataObject = PrireNor.PM.BusinessEntities.BPMN.DataObject;
using Pool = PrireNor.PM.BusinessEntities.BPMN.Pool;
using Task = PrireNor.PM.BusinessEntities.BPMN.Task;
using ConnectorGraphicsInfos = PrireNor.PM.BusinessEntities.XPDL22.ConnectorGraphicsInfos;
using Font = PrireNor.PM.BusinessEntities.XPDL22.Font;
using NodeGraphicsInfos = PrireNor.PM.BusinessEntities.XPDL22.NodeGraphicsInfos;
using ActivitySet = PrireNor.PM.BusinessEntities.XPDL22.ActivitySet;
using ConnectorGraphicsInfo = PrireNor.PM.BusinessEntities.XPDL22.ConnectorGraphicsInfo;
using Loop = PrireNor.PM.BusinessEntities.XPDL22.Loop;
using LoopMultiInstance = PrireNor.PM.BusinessEntities.XPDL22.LoopMultiInstance;
using LoopStandard = PrireNor.PM.BusinessEntities.XPDL22.LoopStandard;
using NodeGraphicsInfo = PrireNor.PM.BusinessEntities.XPDL22.NodeGraphicsInfo;
using ArtifactType = PrireNor.PM.BusinessEntities.XPDL.ArtifactType;
using Implementation = PrireNor.PM.BusinessEntities.XPDL.Implementation;

namespace PrireNor.PM.Persistence.BackwardCompatibility
{
    public partial class BPMNXPDLAdapter
    {
        #region private methods

        #region processArtifacts

        /// <summary>
        /// Converts each XPDL artifact into its BPMN counterpart. When the PrireNor-specific type
        /// is flagged, it takes priority. Otherwise the standard artifact type decides. Artifacts
        /// with no activity set go to a pool by position. Those with an activity set go into that
        /// embedded subprocess, and are dropped if it is not found, so subprocesses must be
        /// converted first. Graphics info is applied before placement because placement uses the
        /// element's center.
        /// </summary>
        private void processArtifacts(BusinessProcessDiagram diagram, PackageType packageType)
        {
            // With no Artifacts block or a null array, nothing is added and the diagram is left
            // unchanged.
            if (packageType.Artifacts != null && packageType.Artifacts.Artifact != null)
            {
                for (int i = 0; i < packageType.Artifacts.Artifact.Length; i++)
                {
                    Artifact artifact = packageType.Artifacts.Artifact[i];
                    // Stays null when no case matches, such as an unlisted type or a custom type
                    // that is not found. The documentation step at the end of the loop is then
                    // skipped as well.
                    BusinessEntities.BPMN.Artifact bpmnArtifact = null;

                    if (artifact.PrireNorArtifactTypeSpecified)
                    {
                        switch (artifact.PrireNorArtifactType)
                        {
                            case BusinessEntities.XPDL.PrireNorArtifactType.Image:
                                ImageArtifact image = new ImageArtifact();
                                // getId returns a new random Guid for an empty id, so artifacts
                                // without ids never collide. The same non-Guid id maps to the same
                                // Guid each time.
                                image.Id = getId(artifact.Id);
                                image.Name = artifact.Name;

                                // The return value is ignored because the method changes the
                                // GraphicalProperties instance passed to it.
                                setElementGraphicsInfo(image.GraphicalProperties, artifact.NodeGraphicsInfos,
                                                       image.DefaultGraphicalProperties);
                                bpmnArtifact = image;

                                if (artifact.ActivitySetId == null)
                                {
                                    // Placement by position: the element goes into the first
                                    // non-main pool whose rectangle holds its center, or else into
                                    // the main pool.
                                    addElementToContainer(diagram, image);
                                }
                                else
                                {
                                    // ActivitySetId goes through getId too. A non-Guid set id only
                                    // matches if the subprocess was created under the Guid that
                                    // getId mapped for that same string.
                                    EmbeddedSubProcess embeddedSubProcess = diagram.GetEmbeddedSubProcess(
                                        getId(artifact.ActivitySetId));
                                    if (embeddedSubProcess != null)
                                    {
                                        embeddedSubProcess.GraphicalElements.Add(image);
                                    }
                                }
                                break;

                            case BusinessEntities.XPDL.PrireNorArtifactType.Header:
                                // Unlike the other kinds, a header gets no name from the XPDL
                                // artifact, but it keeps a reference back to the owning diagram.
                                HeaderArtifact header = new HeaderArtifact();
                                header.Id = getId(artifact.Id);
                                header.Diagram = diagram;

                                setElementGraphicsInfo(header.GraphicalProperties, artifact.NodeGraphicsInfos,
                                                       header.DefaultGraphicalProperties);
                                bpmnArtifact = header;

                                if (artifact.ActivitySetId == null)
                                {
                                    addElementToContainer(diagram, header);
                                }
                                else
                                {
                                    EmbeddedSubProcess embeddedSubProcess = diagram.GetEmbeddedSubProcess(
                                        getId(artifact.ActivitySetId));
                                    if (embeddedSubProcess != null)
                                    {
                                        embeddedSubProcess.GraphicalElements.Add(header);
                                    }
                                }
                                break;

                            case BusinessEntities.XPDL.PrireNorArtifactType.FormattedText:
                                // A formatted text artifact takes its content from TextAnnotation,
                                // not from Name.
                                FormattedTextArtifact text = new FormattedTextArtifact();
                                text.Id = getId(artifact.Id);
                                text.Text = artifact.TextAnnotation;

                                setElementGraphicsInfo(text.GraphicalProperties, artifact.NodeGraphicsInfos,
                                                       text.DefaultGraphicalProperties);
                                bpmnArtifact = text;

                                if (artifact.ActivitySetId == null)
                                {
                                    addElementToContainer(diagram, text);
                                }
                                else
                                {
                                    EmbeddedSubProcess embeddedSubProcess = diagram.GetEmbeddedSubProcess(
                                        getId(artifact.ActivitySetId));
                                    if (embeddedSubProcess != null)
                                    {
                                        embeddedSubProcess.GraphicalElements.Add(text);
                                    }
                                }
                                break;

                            case BusinessEntities.XPDL.PrireNorArtifactType.Custom:
                                // new Guid throws if CustomArtifactTypeId is null or not
                                // Guid-formatted, so that exception stops the whole loop. The null
                                // check below covers the case where the lookup returns null.
                                CustomArtifactType cat = _customArtifactTypesCollection[new Guid(artifact.CustomArtifactTypeId)];
                                if (cat != null)
                                {
                                    CustomArtifact customArtifact = new CustomArtifact();
                                    customArtifact.Id = getId(artifact.Id);
                                    // Both the type id and the type object are set, so the
                                    // artifact carries the resolved type itself and not just its
                                    // key.
                                    customArtifact.CustomArtifactTypeId = cat.Id;
                                    customArtifact.CustomArtifactType = cat;
                                    customArtifact.Name = artifact.Name;

                                    setElementGraphicsInfo(customArtifact.GraphicalProperties, artifact.NodeGraphicsInfos,
                                                           customArtifact.DefaultGraphicalProperties);
                                    bpmnArtifact = customArtifact;

                                    if (artifact.ActivitySetId == null)
                                    {
                                        addElementToContainer(diagram, customArtifact);
                                    }
                                    else
                                    {
                                        EmbeddedSubProcess embeddedSubProcess = diagram.GetEmbeddedSubProcess(
                                            getId(artifact.ActivitySetId));
                                        if (embeddedSubProcess != null)
                                        {
                                            embeddedSubProcess.GraphicalElements.Add(customArtifact);
                                        }
                                    }
                                }
                                break;
                        }
                    }
                    else
                    {
                        // Reached only when the PrireNor-specific type is not flagged. Only
                        // Annotation and DataObject produce an element here.
                        switch (artifact.ArtifactType)
                        {
                            case ArtifactType.Annotation:
                                Annotation annotation = new Annotation();
                                annotation.Id = getId(artifact.Id);
                                annotation.Text = artifact.TextAnnotation;
                                // The XPDL GroupName becomes the BAName of annotations and data
                                // objects.
                                annotation.BAName = artifact.GroupName;

                                setElementGraphicsInfo(annotation.GraphicalProperties, artifact.NodeGraphicsInfos,
                                                       annotation.DefaultGraphicalProperties);

                                bpmnArtifact = annotation;

                                if (artifact.ActivitySetId == null)
                                {
                                    addElementToContainer(diagram, annotation);
                                }
                                else
                                {
                                    EmbeddedSubProcess embeddedSubProcess = diagram.GetEmbeddedSubProcess(
                                        getId(artifact.ActivitySetId));
                                    if (embeddedSubProcess != null)
                                    {
                                        embeddedSubProcess.GraphicalElements.Add(annotation);
                                    }
                                }
                                break;

                            case ArtifactType.DataObject:
                                DataObject dataObject = new DataObject();
                                dataObject.Id = getId(artifact.Id);
                                dataObject.BAName = artifact.GroupName;

                                setElementGraphicsInfo(dataObject.GraphicalProperties, artifact.NodeGraphicsInfos,
                                                       dataObject.DefaultGraphicalProperties);

                                // Without a nested DataObject block, the BPMN data object keeps
                                // its default Name and State.
                                if (artifact.DataObject != null)
                                {
                                    dataObject.Name = artifact.DataObject.Name;
                                    dataObject.State = artifact.DataObject.State;
                                }

                                bpmnArtifact = dataObject;

                                if (artifact.ActivitySetId == null)
                                {
                                    addElementToContainer(diagram, dataObject);
                                }
                                else
                                {
                                    EmbeddedSubProcess embeddedSubProcess = diagram.GetEmbeddedSubProcess(
                                        getId(artifact.ActivitySetId));
                                    if (embeddedSubProcess != null)
                                    {
                                        embeddedSubProcess.GraphicalElements.Add(dataObject);
                                    }
                                }
                                break;
                        }
                    }

                    // Runs for every kind that produced an element, so documentation is copied in
                    // one place and not in each case.
                    if (bpmnArtifact != null && artifact.Documentation != null)
                    {
                        bpmnArtifact.Documentation = artifact.Documentation.Value;
                    }
                }
            }
        }

        #endregion

        #region relateReferenceTasks

        /// <summary>
        /// Pass over every workflow process and each of its activity sets. It links each
        /// ReferenceTask to the task it points at. Candidate tasks come from
        /// diagram.GetTasks(true), gathered once before the loop, so the tasks must already be
        /// converted.
        /// </summary>
        private void relateReferenceTasks(BusinessProcessDiagram diagram, PackageType packageType)
        {
            List<Task> tasks = diagram.GetTasks(true);

            // Reads WorkflowProcesses and its array without a null check, so both must be present.
            for (int i = 0; i < packageType.WorkflowProcesses.WorkflowProcess.Length; i++)
            {
                if (packageType.WorkflowProcesses.WorkflowProcess[i].Activities != null &&
                    packageType.WorkflowProcesses.WorkflowProcess[i].Activities.Activity != null)
                {
                    relateReferenceTasks(packageType.WorkflowProcesses.WorkflowProcess[i].Activities.Activity, tasks);
                }

                if (packageType.WorkflowProcesses.WorkflowProcess[i].ActivitySets != null &&
                    packageType.WorkflowProcesses.WorkflowProcess[i].ActivitySets.ActivitySet != null)
                {
                    foreach (ActivitySet item in packageType.WorkflowProcesses.WorkflowProcess[i].ActivitySets.ActivitySet)
                    {
                        if (item.Activities != null && item.Activities.Activity != null)
                        {
                            relateReferenceTasks(item.Activities.Activity, tasks);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For each activity whose Implementation is a Task holding a TaskReference, it finds the
        /// ReferenceTask created for that activity. It then sets TaskRef to the task whose Id
        /// matches the referenced id.
        /// </summary>
        private void relateReferenceTasks(Activity[] activities, List<Task> tasks)
        {
            foreach (Activity activity in activities)
            {
                if (activity.ActivityItem is Implementation)
                {
                    Implementation impl = activity.ActivityItem as Implementation;
                    if (impl.Item is PrireNor.PM.BusinessEntities.XPDL22.Task)
                    {
                        PrireNor.PM.BusinessEntities.XPDL22.Task task = impl.Item as PrireNor.PM.BusinessEntities.XPDL22.Task;
                        if (task.Item is TaskReference)
                        {
                            // TaskRef holds the XPDL id of the referenced task. This may be a Guid
                            // string or any other string that getId mapped earlier.
                            String taskrefGUID = ((TaskReference)task.Item).TaskRef;
                            // A non-Guid reference such as "T7", mapped earlier to Guid G, is
                            // replaced by G.ToString(). It then matches the converted task's Id
                            // string below.
                            if (_relationId != null && _relationId.ContainsKey(taskrefGUID))
                            {
                                Guid id = _relationId[taskrefGUID];
                                taskrefGUID = id.ToString();
                            }

                            // Only a ReferenceTask can be the source. The outer loop stops at the
                            // first one whose Id matches, even if no target is found.
                            foreach (Task aTask in tasks)
                            {
                                if (aTask is ReferenceTask)
                                {
                                    Guid btId = aTask.Id;
                                    // The activity id is resolved through getId, so non-Guid ids
                                    // map to the Guid assigned during conversion.
                                    if (btId == getId(activity.Id))
                                    {
                                        foreach (Task bTask in tasks)
                                        {
                                            // Plain string comparison against Guid.ToString(),
                                            // which gives the lowercase, hyphenated form. A Guid
                                            // reference written in another form does not match,
                                            // and TaskRef stays unset.
                                            if (bTask.Id.ToString() == taskrefGUID)
                                            {
                                                ((ReferenceTask)aTask).TaskRef = bTask;
                                                break;
                                            }
                                        }
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        #endregion

        #region relateReferenceSubProcess

        /// <summary>
        /// Same traversal as relateReferenceTasks, but for ReferenceSubProcess elements. Candidates
        /// come once from diagram.GetSubProcesses(true).
        /// </summary>
        private void relateReferenceSubProcess(BusinessProcessDiagram diagram, PackageType packageType)
        {
            List<SubProcess> subprocesses = diagram.GetSubProcesses(true);

            for (int i = 0; i < packageType.WorkflowProcesses.WorkflowProcess.Length; i++)
            {
                if (packageType.WorkflowProcesses.WorkflowProcess[i].Activities != null &&
                    packageType.WorkflowProcesses.WorkflowProcess[i].Activities.Activity != null)
                {
                    relateReferenceSubProcess(packageType.WorkflowProcesses.WorkflowProcess[i].Activities.Activity, subprocesses);
                }

                if (packageType.WorkflowProcesses.WorkflowProcess[i].ActivitySets != null &&
                    packageType.WorkflowProcesses.WorkflowProcess[i].ActivitySets.ActivitySet != null)
                {
                    foreach (ActivitySet item in packageType.WorkflowProcesses.WorkflowProcess[i].ActivitySets.ActivitySet)
                    {
                        if (item.Activities != null && item.Activities.Activity != null)
                        {
                            relateReferenceSubProcess(item.Activities.Activity, subprocesses);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles activities whose Implementation is a Reference with a non-empty ActivityId. It
        /// links the matching ReferenceSubProcess to the subprocess that id names.
        /// </summary>
        private void relateReferenceSubProcess(Activity[] activities, List<SubProcess> subProcesses)
        {
            foreach (Activity activity in activities)
            {
                if (activity.ActivityItem is Implementation)
                {
                    Implementation impl = activity.ActivityItem as Implementation;
                    if (impl.Item is BusinessEntities.XPDL.Reference)
                    {
                        BusinessEntities.XPDL.Reference reference = impl.Item as BusinessEntities.XPDL.Reference;
                        if (!String.IsNullOrEmpty(reference.ActivityId))
                        {
                            String referenceGUID = reference.ActivityId;
                            // Non-Guid ids are translated through _relationId, just as for task
                            // references, so both sides compare as Guid strings.
                            if (_relationId != null && _relationId.ContainsKey(referenceGUID))
                            {
                                Guid id = _relationId[referenceGUID];
                                referenceGUID = id.ToString();
                            }

                            foreach (SubProcess aSubProcess in subProcesses)
                            {
                                Guid aSubProcessId = aSubProcess.Id;
                                // Both the Id and the type must match. Another subprocess kind
                                // with the same Id is skipped, and the search goes on.
                                if (aSubProcessId == getId(activity.Id) &&
                                    aSubProcess is ReferenceSubProcess)
                                {
                                    foreach (SubProcess bSubProcess in subProcesses)
                                    {
                                        if (bSubProcess.Id.ToString() == referenceGUID)
                                        {
                                            // A match by id that is neither embedded nor reusable
                                            // leaves SubProcessRef unset. The break still ends the
                                            // search, so no later candidate is tried.
                                            if (bSubProcess is EmbeddedSubProcess ||
                                                bSubProcess is ReusableSubProcess)
                                            {
                                                ((ReferenceSubProcess)aSubProcess).SubProcessRef = bSubProcess;
                                            }
                                            break;
                                        }
                                    }
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }

        #endregion

        #region relateIntermediateEvents

        /// <summary>
        /// Visits the top-level activities and activity-set activities of each workflow process. It
        /// gives each intermediate event the activity it is attached to, once all elements exist in
        /// the diagram.
        /// </summary>
        private void relateIntermediateEvents(BusinessProcessDiagram diagram, PackageType packageType)
        {
            for (int i = 0; i < packageType.WorkflowProcesses.WorkflowProcess.Length; i++)
            {
                if (packageType.WorkflowProcesses.WorkflowProcess[i].Activities != null &&
                    packageType.WorkflowProcesses.WorkflowProcess[i].Activities.Activity != null)
                {
                    relateIntermediateEvents(diagram, packageType.WorkflowProcesses.WorkflowProcess[i].Activities.Activity);
                }

                if (packageType.WorkflowProcesses.WorkflowProcess[i].ActivitySets != null &&
                    packageType.WorkflowProcesses.WorkflowProcess[i].ActivitySets.ActivitySet != null)
                {
                    foreach (ActivitySet item in packageType.WorkflowProcesses.WorkflowProcess[i].ActivitySets.ActivitySet)
                    {
                        if (item.Activities != null && item.Activities.Activity != null)
                        {
                            relateIntermediateEvents(diagram, item.Activities.Activity);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only XPDL intermediate events with a non-null Target take part. Start, end and other
        /// activity kinds are skipped.
        /// </summary>
        private void relateIntermediateEvents(BusinessProcessDiagram diagram, Activity[] activities)
        {
            foreach (Activity activity in activities)
            {
                if (activity.ActivityItem is PrireNor.PM.BusinessEntities.XPDL22.Event)
                {
                    // Source and target are both looked up recursively by the Guid getId gives for
                    // their XPDL ids. An event with an empty id gets a new random Guid and so is
                    // never found.
                    PrireNor.PM.BusinessEntities.XPDL22.Event aEvent = (PrireNor.PM.BusinessEntities.XPDL22.Event)activity.ActivityItem;
                    if (aEvent.Item is BusinessEntities.XPDL.IntermediateEvent)
                    {
                        BusinessEntities.XPDL.IntermediateEvent aIntEvent =
                            (BusinessEntities.XPDL.IntermediateEvent)aEvent.Item;

                        if (aIntEvent.Target != null)
                        {
                            //Declare link target properties in bpmn
                            BusinessEntities.BPMN.IntermediateEvent bpmnIntermediateEvent =
                                diagram.GetElementRecursive(getId(activity.Id)) as
                                BusinessEntities.BPMN.IntermediateEvent;

                            // The target must be a BPMN Activity. If it resolves to something
                            // else, the as-cast gives null and the link is skipped.
                            BusinessEntities.BPMN.Activity bpmnTarget =
                                diagram.GetElementRecursive(getId(aIntEvent.Target)) as
                                BusinessEntities.BPMN.Activity;

                            // Nothing is set unless both sides resolve. A missing element leaves
                            // Target as it was, and no exception is raised.
                            if (bpmnIntermediateEvent != null && bpmnTarget != null)
                            {
                                bpmnIntermediateEvent.Target = bpmnTarget;
                            }
                        }
                    }
                }
            }
        }

        #endregion

        #region UpdateLinkEventsIsThrowProperty for diagram

        /// <summary>
        /// Sets IsThrow on each link intermediate event in every pool's process, including those
        /// inside embedded subprocesses. It checks the event's connectors in the diagram: IsThrow
        /// is true when GetElementConnectors with these flags returns an empty list.
        /// </summary>
        private void UpdateLinkEventsIsThrowProperty(BusinessProcessDiagram diagram)
        {
            foreach (Pool pool in diagram.Pools)
            {
                foreach (GraphicalElement aux in pool.ProcessRef.GraphicalElements)
                {
                    BusinessEntities.BPMN.IntermediateEvent intermediateEvent;
                    intermediateEvent = aux as BusinessEntities.BPMN.IntermediateEvent;
                    if (intermediateEvent != null)
                    {
                        if (intermediateEvent.Trigger.EventDetailType == EventDetailType.Link)
                        {
                            // Assumes the first trigger detail is a LinkEventDetail whenever
                            // EventDetailType is Link. If it is some other detail type, the cast
                            // throws InvalidCastException.
                            BusinessEntities.BPMN.LinkEventDetail eventDetail = (BusinessEntities.BPMN.LinkEventDetail)intermediateEvent.Trigger[0];
                            // Example: a link event that the query returns one connector for gets
                            // IsThrow false. One the query returns nothing for gets IsThrow true.
                            eventDetail.IsThrow = diagram.GetElementConnectors(
                                intermediateEvent,
                                false, true, ConnectingObjectType.None).Count == 0;
                        }
                    }
                    else
                    {
                        BusinessEntities.BPMN.EmbeddedSubProcess embeded;
                        embeded = aux as BusinessEntities.BPMN.EmbeddedSubProcess;
                        if (embeded != null)
                        {
                            // Recursion goes through the subprocess overload, which queries the
                            // subprocess's own connectors, not the diagram's.
                            UpdateLinkEventsIsThrowProperty(embeded);
                        }
                    }
                }
            }
        }

        #endregion

        #region UpdateLinkEventsIsThrowProperty for subprocesses

        /// <summary>
        /// Same rule for elements inside an embedded subprocess, using
        /// subProcess.GetElementConnectors. It recurses into nested embedded subprocesses to any
        /// depth.
        /// </summary>
        private void UpdateLinkEventsIsThrowProperty(BusinessEntities.BPMN.EmbeddedSubProcess subProcess)
        {
            foreach (GraphicalElement element in subProcess.GraphicalElements)
            {
                BusinessEntities.BPMN.IntermediateEvent intermediateEvent;
                intermediateEvent = element as BusinessEntities.BPMN.IntermediateEvent;
                // Here the else branch also runs for non-link intermediate events. The as-cast to
                // EmbeddedSubProcess then gives null, so they are skipped.
                if (intermediateEvent != null && intermediateEvent.Trigger.EventDetailType == EventDetailType.Link)
                {
                    BusinessEntities.BPMN.LinkEventDetail eventDetail = (BusinessEntities.BPMN.LinkEventDetail)intermediateEvent.Trigger[0];
                    eventDetail.IsThrow = subProcess.GetElementConnectors(intermediateEvent, false, true, ConnectingObjectType.None).Count == 0;
                }
                else
                {
                    BusinessEntities.BPMN.EmbeddedSubProcess embeded;
                    embeded = element as BusinessEntities.BPMN.EmbeddedSubProcess;
                    if (embeded != null)
                    {
                        UpdateLinkEventsIsThrowProperty(embeded);
                    }
                }
            }
        }

        #endregion

        #region addElementToContainer

        /// <summary>
        /// Puts a top-level element into a pool by its position. The first non-main pool whose
        /// rectangle contains the element's center wins. If none does, the main pool is used. With
        /// no main pool and no containing pool, the element is added nowhere.
        /// </summary>
        private void addElementToContainer(BusinessProcessDiagram diagram, BPMNElement element)
        {
            Pool mainPool = null;
            Pool secondaryPool = null;

            // Pools are checked in list order, and the loop breaks on the first containing pool.
            // An element whose center lies in two overlapping secondary pools goes to the earlier
            // one.
            foreach (Pool pool in diagram.Pools)
            {
                if (pool.MainPool)
                {
                    // The main pool is only remembered here and is never tested for containment.
                    // An element inside its bounds still goes to a secondary pool if one also
                    // contains it.
                    mainPool = pool;
                }
                else if (pool.GraphicalProperties.IsPointInRectangle(((GraphicalElement)element).GraphicalProperties.Center))
                {
                    // The cast needs element to be a GraphicalElement; any other BPMNElement
                    // throws InvalidCastException. Center must already hold the final X, Y, Width
                    // and Height, which is why graphics are applied first.
                    pool.ProcessRef.GraphicalElements.Add((GraphicalElement)element);
                    secondaryPool = pool;
                    break;
                }
            }

            // Example: a center at (150, 80) with only a secondary pool spanning X 300 to 600
            // falls through, so it lands in the main pool.
            if (secondaryPool == null && mainPool != null)
            {
                mainPool.ProcessRef.GraphicalElements.Add((GraphicalElement)element);
            }
        }

        #endregion

        #region setElementGraphicsInfo

        /// <summary>
        /// Copies the first NodeGraphicsInfo entry onto graphicalProperties; the break at the end
        /// ignores any later entries. With no entries, the properties are left untouched. It
        /// returns the same instance it was given.
        /// </summary>
        private GraphicalProperties setElementGraphicsInfo(GraphicalProperties graphicalProperties, NodeGraphicsInfos graphicsInfos, GraphicalProperties defaultGraphicalProperties)
        {
            if (graphicsInfos != null && graphicsInfos.NodeGraphicsInfo != null)
            {
                foreach (NodeGraphicsInfo item in graphicsInfos.NodeGraphicsInfo)
                {
                    //Width and height
                    if (item.Width == 0 && item.Height == 0)
                    {
                        // Defaults apply only when both sizes are zero. For example, Width 0 with
                        // Height 40 is copied as is, giving a zero-width element.
                        graphicalProperties.Width = defaultGraphicalProperties.Width;
                        graphicalProperties.Height = defaultGraphicalProperties.Height;
                    }
                    else
                    {
                        graphicalProperties.Width = (float)item.Width;
                        graphicalProperties.Height = (float)item.Height;
                    }

                    //BorderColor
                    System.Drawing.Color color = System.Drawing.Color.Black;
                    // A missing BorderColor attribute falls back to the default border color. Any
                    // given string is parsed by GetColor.
                    if (item.BorderColor == null)
                    {
                        color = defaultGraphicalProperties.BorderColor;
                    }
                    else
                    {
                        color = GetColor(item.BorderColor, false);
                    }

                    // A color whose ARGB value is 0, such as Color.Empty, is not assigned, so the
                    // existing border color is kept.
                    if (color.ToArgb() != 0)
                    {
                        graphicalProperties.BorderColor = color;
                    }

                    //BackgroundColor
                    color = System.Drawing.Color.White;
                    // Same fallback for the fill: a null FillColor uses the default background,
                    // and otherwise GetColor parses it with its second argument set to true.
                    if (item.FillColor == null)
                    {
                        color = defaultGraphicalProperties.BackgroundColor;
                    }
                    else
                    {
                        color = GetColor(item.FillColor, true);
                    }

                    // As with the border, a result whose ARGB value is 0 leaves the current
                    // background unchanged.
                    if (color.ToArgb() != 0)
                    {
                        graphicalProperties.BackgroundColor = color;
                    }

                    //Coordinates
                    if (item.Coordinates != null)
                    {
                        //X
                        if (item.Coordinates.XCoordinateSpecified)
                        {
                            // X and Y are set separately, so a node with only XCoordinate
                            // specified keeps its previous Y.
                            graphicalProperties.X = (float)item.Coordinates.XCoordinate;
                        }
                        //Y
                        if (item.Coordinates.YCoordinateSpecified)
                        {
                            graphicalProperties.Y = (float)item.Coordinates.YCoordinate;
                        }
                    }

                    //Expanded
                    if (item.ExpandedSpecified && item.ExpandedWidthSpecified && item.ExpandedHeightSpecified)
                    {
                        // Expansion is copied only when all three Specified flags are set. A
                        // partial set leaves Expanded and both expanded sizes unchanged.
                        graphicalProperties.Expanded = item.Expanded;
                        graphicalProperties.ExpandedWidth = (float)item.ExpandedWidth;
                        graphicalProperties.ExpandedHeight = (float)item.ExpandedHeight;
                    }

                    //Font
                    if (item.Formatting != null)
                    {
                        // Font data is applied only when a Formatting element exists. Otherwise
                        // the current formatting stays.
                        setFormatting(graphicalProperties, item.Formatting);
                    }

                    // Stops after the first entry, so only one graphics record per node is used.
                    break;
                }
            }

            return graphicalProperties;
        }

        /// <summary>
        /// Copies XPDL font settings into graphicalProperties.Formatting. Alignment is matched by
        /// enum name. All other fields are overwritten without checks, so absent XPDL values become
        /// their type defaults.
        /// </summary>
        private void setFormatting(GraphicalProperties graphicalProperties, Font formatting)
        {
            //Alignment
            if (formatting.Alignment == System.Drawing.StringAlignment.Center.ToString())
            {
                // The match compares against "Center", "Far" and "Near" exactly, and is
                // case-sensitive. Any other text, or null, leaves the alignment as it was.
                graphicalProperties.Formatting.Alignment = System.Drawing.StringAlignment.Center;
            }
            else if (formatting.Alignment == System.Drawing.StringAlignment.Far.ToString())
            {
                graphicalProperties.Formatting.Alignment = System.Drawing.StringAlignment.Far;
            }
            else if (formatting.Alignment == System.Drawing.StringAlignment.Near.ToString())
            {
                graphicalProperties.Formatting.Alignment = System.Drawing.StringAlignment.Near;
            }

            //Fonts
            graphicalProperties.Formatting.Bold = formatting.Bold;
            // ColorFont is read as a packed 32-bit ARGB integer. For example, -16777216
            // (0xFF000000) gives opaque black, and 0 gives fully transparent black.
            graphicalProperties.Formatting.ColorFont = System.Drawing.Color.FromArgb(formatting.ColorFont);
            graphicalProperties.Formatting.FontName = formatting.FontName;
            graphicalProperties.Formatting.Italic = formatting.Italic;
            graphicalProperties.Formatting.SizeFont = (float)formatting.SizeFont;
            graphicalProperties.Formatting.Strikeout = formatting.Strikeout;
            graphicalProperties.Formatting.Underline = formatting.Underline;
        }
        #endregion

        #region setConnectingObjectGraphicInfo

        /// <summary>
        /// Replaces the connector's GraphicalProperties with a new instance, so earlier values are
        /// discarded. It then fills it from the first ConnectorGraphicsInfo entry only, setting
        /// border color, ports, route points and font.
        /// </summary>
        private void setConnectingObjectGraphicInfo(ConnectingObject connObj,
            ConnectorGraphicsInfos graphicInfos)
        {
            connObj.GraphicalProperties = new GraphicalProperties();

            if (graphicInfos != null && graphicInfos.ConnectorGraphicsInfo != null)
            {
                foreach (ConnectorGraphicsInfo aux in graphicInfos.ConnectorGraphicsInfo)
                {
                    //Border Color
                    connObj.GraphicalProperties.BorderColor = GetColor(aux.BorderColor, false);

                    //Source and Target ports
                    connObj.SourcePort = aux.FromPort;
                    // Port values are copied without validation, even when the XPDL entry leaves
                    // them unset.
                    connObj.TargetPort = aux.ToPort;

                    // Points
                    if (aux.Coordinates != null)
                    {

                        List<System.Drawing.PointF> points = new List<System.Drawing.PointF>();

                        foreach (Coordinates point in aux.Coordinates)
                        {
                            points.Add(new System.Drawing.PointF((float)point.XCoordinate, (float)point.YCoordinate));
                        }

                        // A route needs at least two points. For one point or none, the existing
                        // Points list and the default X/Y are kept.
                        if (points.Count > 1)
                        {
                            // Clearing first keeps any earlier points from staying in front of the
                            // imported route.
                            connObj.Points.Clear();
                            connObj.Points.AddRange(points);

                            // The connector's X/Y is set to the first point of the route.
                            connObj.GraphicalProperties.X = points[0].X;
                            connObj.GraphicalProperties.Y = points[0].Y;
                        }
                    }

                    if (aux.Formatting != null)
                    {
                        setFormatting(connObj.GraphicalProperties, aux.Formatting);
                    }

                    // Only the first ConnectorGraphicsInfo entry is used, as with nodes.
                    break;
                }
            }
        }

        #endregion

        #region getId

        /// <summary>
        /// Turns an XPDL id into a Guid. Guid-formatted strings are parsed directly. Any other
        /// non-empty string gets one generated Guid, stored in _relationId, so every later call
        /// with it returns the same value. Example: "Task_1" first yields new Guid G, and later
        /// calls with "Task_1" also yield G.
        /// </summary>
        private Guid getId(String id)
        {
            // A null or empty id becomes a fresh random Guid string, so each such call returns a
            // different Guid. That id can never be looked up again.
            if (String.IsNullOrEmpty(id))
            {
                id = Guid.NewGuid().ToString();
            }

            if (validateGuid(id))
            {
                return new Guid(id);
            }

            Guid guid = Guid.NewGuid();

            // The dictionary is created on first need, so code reading _relationId must allow for
            // it being null.
            if (_relationId == null)
            {
                _relationId = new Dictionary<string, Guid>();
            }

            if (!_relationId.ContainsKey(id))
            {
                _relationId.Add(id, guid);
            }
            else
            {
                guid = _relationId[id];
            }

            return guid;
        }

        /// <summary>
        /// Checks whether the string parses as a Guid by trying the constructor. Any exception,
        /// including format errors, counts as not a Guid.
        /// </summary>
        private bool validateGuid(String id)
        {
            try
            {
                Guid guid = new Guid(id);

                return true;
            }
            catch
            {
                return false;
            }
        }

        #endregion

        #region SetLoopPropertiesToXPDL
        /// <summary>
        /// Writes a BPMN loop type into the XPDL activity as an empty Loop of the matching kind. No
        /// test time, condition or ordering is copied. For any other loop type, xpdlActivity.Loop
        /// is left as it was, not cleared.
        /// </summary>
        private void setLoopPropertiesToXPDL(BusinessEntities.BPMN.Activity bpmnActivity, Activity xpdlActivity)
        {
            if (bpmnActivity.LoopType == LoopType.Standard)
            {
                xpdlActivity.Loop = new Loop();
                xpdlActivity.Loop.Item = new LoopStandard();
                xpdlActivity.Loop.LoopType = LoopLoopType.Standard;
            }
            else
            {
                if (bpmnActivity.LoopType == LoopType.MultiInstance)
                {
                    xpdlActivity.Loop = new Loop();
                    xpdlActivity.Loop.Item = new LoopMultiInstance();
                    xpdlActivity.Loop.LoopType = LoopLoopType.MultiInstance;
                }
            }
        }
        #endregion

        #region Get Test Time and MI Ordering from xpdl
        /// <summary>
        /// Maps the XPDL test time to BPMN. Any value other than before or after falls back to
        /// After.
        /// </summary>
        private BusinessEntities.BPMN.TestTime GetTestTime(LoopStandardTestTime testTime)
        {
            switch (testTime)
            {
                case LoopStandardTestTime.after:
                    return BusinessEntities.BPMN.TestTime.After;
                case LoopStandardTestTime.before:
                    return BusinessEntities.BPMN.TestTime.Before;
                default:
                    return BusinessEntities.BPMN.TestTime.After;
            }
        }

        /// <summary>
        /// Maps the XPDL multi-instance ordering to BPMN. Any value other than the two named cases
        /// falls back to Sequential.
        /// </summary>
        private BusinessEntities.BPMN.MI_Ordering GetMI_Ordering(LoopMultiInstanceMI_Ordering ordering)
        {
            switch (ordering)
            {
                case LoopMultiInstanceMI_Ordering.Parallel:
                    return BusinessEntities.BPMN.MI_Ordering.Parallel;
                case LoopMultiInstanceMI_Ordering.Sequential:
                    return BusinessEntities.BPMN.MI_Ordering.Sequential;
                default:
                    return BusinessEntities.BPMN.MI_Ordering.Sequential;
            }
        }
        #endregion
        #endregion
    }
}
