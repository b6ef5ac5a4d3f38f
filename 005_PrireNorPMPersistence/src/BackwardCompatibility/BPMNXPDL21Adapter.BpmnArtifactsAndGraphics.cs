/*
 * Converts the artifacts, graphics and cross-references of an XPDL 2.1 package into the BPMN
 * diagram model. Artifacts become BPMN artifact objects, and each one is placed either in a pool,
 * chosen by where its centre falls, or in the embedded subprocess named by its ActivitySetId. Node
 * and connector graphics info is copied into GraphicalProperties from the first entry only. The
 * relate methods link reference tasks, reference subprocesses and intermediate-event targets, and
 * they find those elements by searching the diagram, so they can only link elements that have
 * already been added. Every XPDL id goes through getId, which keeps the non-Guid-to-Guid mapping
 * in the shared _relationId dictionary, so later lookups resolve the same string to the same Guid.
 */
using System;

namespace PrireNor.PM.Persistence.BackwardCompatibility
{
	/// <summary>
	/// Clase que recibe como parámetro el XPDL 2.1 y lo transforma
	/// en el modelo de BPMN para poder tratarlo como si fuera un diagrama
	/// deserializado por la nuevas clases de BPMN y XPDL (Versión 2.3)
	/// </summary>
	public partial class BPMNXPDL21Adapter 
	{
        #region Common

        /// <summary>
        /// Builds BPMN artifacts from the package artifacts. Artifacts with
        /// PrireNorArtifactTypeSpecified use the extension types (image, header, formatted text,
        /// custom); all others use the standard XPDL types, and only text annotations and data
        /// objects are handled there.
        /// </summary>
        private void processArtifacts(PrireNor.PM.BusinessEntities.BPMN.BusinessProcessDiagram diagram, PrireNor.PM.BusinessEntities.XPDL.PackageType packageType)
        {
            // With no Artifacts element, or an empty Artifact array reference, the method adds
            // nothing to the diagram.
            if (packageType.Artifacts != null && packageType.Artifacts.Artifact != null)
            {
                foreach (PrireNor.PM.BusinessEntities.XPDL.Artifact artifact in packageType.Artifacts.Artifact)
                {
                    // Stays null when no branch builds an element, for example for an unhandled
                    // artifact type or a custom type the collection does not return. In that case
                    // nothing is added and the documentation step at the end is skipped.
                    PrireNor.PM.BusinessEntities.BPMN.Artifact bpmnElement = null;
                    // The extension flag decides which enum is read. PrireNorArtifactType is used
                    // only when it was specified, and ArtifactType otherwise.
                    if (artifact.PrireNorArtifactTypeSpecified)
                    {
                        switch (artifact.PrireNorArtifactType)
                        {
                            case PrireNor.PM.BusinessEntities.XPDL.PrireNorArtifactType.IMAGE:
                                PrireNor.PM.BusinessEntities.BPMN.ImageArtifact imageArtifact = new PrireNor.PM.BusinessEntities.BPMN.ImageArtifact();
                                // getId maps a non-Guid XPDL id to a Guid recorded in _relationId,
                                // so later references to the same string resolve to this element's
                                // Id.
                                imageArtifact.Id = getId(artifact.Id);
                                imageArtifact.Name = artifact.Name;
                                // Graphics must be set before placement, because
                                // addElementToContainer picks the pool by testing this element's
                                // GraphicalProperties.Center.
                                setElementGraphicsInfo(imageArtifact.GraphicalProperties, artifact.NodeGraphicsInfos, imageArtifact.DefaultGraphicalProperties, false);
                                bpmnElement = imageArtifact;
                                // A null ActivitySetId means the artifact belongs at top level;
                                // otherwise it belongs to the embedded subprocess whose id is that
                                // activity set id.
                                if (artifact.ActivitySetId == null)
                                {
                                    addElementToContainer(diagram, imageArtifact);
                                }
                                else
                                {
                                    // When no embedded subprocess has that id, the artifact is
                                    // attached to no container, although bpmnElement is still set
                                    // and still gets its documentation.
                                    PrireNor.PM.BusinessEntities.BPMN.EmbeddedSubProcess embeddedSubProcess = diagram.GetEmbeddedSubProcess(getId(artifact.ActivitySetId));
                                    if (embeddedSubProcess != null)
                                    {
                                        embeddedSubProcess.GraphicalElements.Add(imageArtifact);
                                    }
                                }
                                break;
                            case PrireNor.PM.BusinessEntities.XPDL.PrireNorArtifactType.HEADERARTIFACT:
                                PrireNor.PM.BusinessEntities.BPMN.HeaderArtifact headerArtifact = new PrireNor.PM.BusinessEntities.BPMN.HeaderArtifact();
                                headerArtifact.Id = getId(artifact.Id);
                                // The header artifact is the only artifact type here that keeps a
                                // reference back to the diagram, and no Name is copied for it.
                                headerArtifact.Diagram = diagram;
                                setElementGraphicsInfo(headerArtifact.GraphicalProperties, artifact.NodeGraphicsInfos, headerArtifact.DefaultGraphicalProperties, false);
                                bpmnElement = headerArtifact;
                                if (artifact.ActivitySetId == null)
                                {
                                    addElementToContainer(diagram, headerArtifact);
                                }
                                else
                                {
                                    PrireNor.PM.BusinessEntities.BPMN.EmbeddedSubProcess embeddedSubProcess = diagram.GetEmbeddedSubProcess(getId(artifact.ActivitySetId));
                                    if (embeddedSubProcess != null)
                                    {
                                        embeddedSubProcess.GraphicalElements.Add(headerArtifact);
                                    }
                                }
                                break;
                            case PrireNor.PM.BusinessEntities.XPDL.PrireNorArtifactType.FORMATTEDTEXTARTIFACT:
                                PrireNor.PM.BusinessEntities.BPMN.FormattedTextArtifact formattedTextArtifact = new PrireNor.PM.BusinessEntities.BPMN.FormattedTextArtifact();
                                formattedTextArtifact.Id = getId(artifact.Id);
                                // The formatted text content is taken from the XPDL TextAnnotation
                                // field, the same field that plain annotations use.
                                formattedTextArtifact.Text = artifact.TextAnnotation;
                                setElementGraphicsInfo(formattedTextArtifact.GraphicalProperties, artifact.NodeGraphicsInfos, formattedTextArtifact.DefaultGraphicalProperties, false);
                                bpmnElement = formattedTextArtifact;
                                if (artifact.ActivitySetId == null)
                                {
                                    addElementToContainer(diagram, formattedTextArtifact);
                                }
                                else
                                {
                                    PrireNor.PM.BusinessEntities.BPMN.EmbeddedSubProcess embeddedSubProcess = diagram.GetEmbeddedSubProcess(getId(artifact.ActivitySetId));
                                    if (embeddedSubProcess != null)
                                    {
                                        embeddedSubProcess.GraphicalElements.Add(formattedTextArtifact);
                                    }
                                }
                                break;
                            case PrireNor.PM.BusinessEntities.XPDL.PrireNorArtifactType.CUSTOMARTIFACT:
                                // The Guid constructor throws when CustomArtifactTypeId is null or
                                // not in a Guid format. The null check below only covers a type
                                // the collection returns as null, and in that case no artifact is
                                // created.
                                PrireNor.PM.BusinessEntities.Common.CustomArtifactType customArtifactType = this._customArtifactTypesCollection[new System.Guid(artifact.CustomArtifactTypeId)];
                                if(customArtifactType != null)
                                {
                                    PrireNor.PM.BusinessEntities.BPMN.CustomArtifact customArtifact = new PrireNor.PM.BusinessEntities.BPMN.CustomArtifact();
                                    customArtifact.Id = this.getId(artifact.Id);
                                    // Both the type id and the type object are stored on the
                                    // artifact.
                                    customArtifact.CustomArtifactTypeId = customArtifactType.Id;
                                    customArtifact.CustomArtifactType = customArtifactType;
                                    customArtifact.Name = artifact.Name;
                                    this.setElementGraphicsInfo(customArtifact.GraphicalProperties, artifact.NodeGraphicsInfos, customArtifact.DefaultGraphicalProperties, false);
                                    bpmnElement = customArtifact;
                                    if (artifact.ActivitySetId == null)
                                    {
                                        this.addElementToContainer(diagram, customArtifact);
                                    }
                                    else
                                    {
                                        PrireNor.PM.BusinessEntities.BPMN.EmbeddedSubProcess embeddedSubProcess = diagram.GetEmbeddedSubProcess(getId(artifact.ActivitySetId));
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
                        // Only TextAnnotation and DataObject are mapped; any other ArtifactType
                        // value leaves bpmnElement null.
                        switch (artifact.ArtifactType)
                        {
                            case PrireNor.PM.BusinessEntities.XPDL.ArtifactType.TextAnnotation:
                                PrireNor.PM.BusinessEntities.BPMN.Annotation annotation = new PrireNor.PM.BusinessEntities.BPMN.Annotation();
                                annotation.Id = getId(artifact.Id);
                                annotation.Text = artifact.TextAnnotation;
                                // The XPDL GroupName is carried into BAName for both annotations
                                // and data objects.
                                annotation.BAName = artifact.GroupName;
                                setElementGraphicsInfo(annotation.GraphicalProperties, artifact.NodeGraphicsInfos, annotation.DefaultGraphicalProperties, false);
                                bpmnElement = annotation;
                                if (artifact.ActivitySetId == null)
                                {
                                    addElementToContainer(diagram, annotation);
                                }
                                else
                                {
                                    PrireNor.PM.BusinessEntities.BPMN.EmbeddedSubProcess embeddedSubProcess = diagram.GetEmbeddedSubProcess(getId(artifact.ActivitySetId));
                                    if (embeddedSubProcess != null)
                                    {
                                        embeddedSubProcess.GraphicalElements.Add(annotation);
                                    }
                                }
                                break;
                            case PrireNor.PM.BusinessEntities.XPDL.ArtifactType.DataObject:
                                PrireNor.PM.BusinessEntities.BPMN.DataObject dataObject = new PrireNor.PM.BusinessEntities.BPMN.DataObject();
                                dataObject.Id = getId(artifact.Id);
                                dataObject.BAName = artifact.GroupName;
                                setElementGraphicsInfo(dataObject.GraphicalProperties, artifact.NodeGraphicsInfos, dataObject.DefaultGraphicalProperties, false);
                                // The DataObject sub-element is optional. Without it, Name and
                                // State keep whatever values the new BPMN DataObject starts with.
                                if (artifact.DataObject != null)
                                {
                                    dataObject.Name = artifact.DataObject.Name;
                                    dataObject.State = artifact.DataObject.State;
                                }
                                bpmnElement = dataObject;
                                if (artifact.ActivitySetId == null)
                                {
                                    addElementToContainer(diagram, dataObject);
                                }
                                else
                                {
                                    PrireNor.PM.BusinessEntities.BPMN.EmbeddedSubProcess embeddedSubProcess = diagram.GetEmbeddedSubProcess(getId(artifact.ActivitySetId));
                                    if (embeddedSubProcess != null)
                                    {
                                        embeddedSubProcess.GraphicalElements.Add(dataObject);
                                    }
                                }
                                break;
                        }
                    }
                    // Documentation is applied last, so it reaches every element that was built,
                    // whether or not it found a container.
                    if(bpmnElement != null
                        && artifact.Documentation != null)
                    {
                        bpmnElement.Documentation = artifact.Documentation.Value;
                    }
                }
            }
        }

        /// <summary>
        /// Runs over every workflow process, handling its top-level activities and then the
        /// activities of each of its activity sets. One task list, fetched once, is shared by all
        /// of those calls.
        /// </summary>
        private void relateReferenceTasks(PrireNor.PM.BusinessEntities.BPMN.BusinessProcessDiagram diagram,
            PrireNor.PM.BusinessEntities.XPDL.PackageType packageType)
        {
            System.Collections.Generic.List<PrireNor.PM.BusinessEntities.BPMN.Task> tasks = diagram.GetTasks(true);
            for (int i = 0; i < packageType.WorkflowProcesses.WorkflowProcess.Length; i++)
            {
                if (packageType.WorkflowProcesses.WorkflowProcess[i].Activities != null
                    && packageType.WorkflowProcesses.WorkflowProcess[i].Activities.Activity != null)
                {
                    relateReferenceTasks(packageType.WorkflowProcesses.WorkflowProcess[i].Activities.Activity, tasks);
                }
                if (packageType.WorkflowProcesses.WorkflowProcess[i].ActivitySets != null
                    && packageType.WorkflowProcesses.WorkflowProcess[i].ActivitySets.ActivitySet != null)
                {
                    foreach (PrireNor.PM.BusinessEntities.XPDL.ActivitySet activitySet in packageType.WorkflowProcesses.WorkflowProcess[i].ActivitySets.ActivitySet)
                    {
                        if (activitySet.Activities != null && activitySet.Activities.Activity != null)
                        {
                            relateReferenceTasks(activitySet.Activities.Activity, tasks);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Looks for each XPDL activity whose implementation is a Task holding a TaskReference. It
        /// finds the BPMN ReferenceTask with the same resolved Id, then the task whose Id string
        /// equals the TaskRef, and assigns that task as its TaskRef.
        /// </summary>
        private void relateReferenceTasks(PrireNor.PM.BusinessEntities.XPDL.Activity[] activities,
            System.Collections.Generic.List<PrireNor.PM.BusinessEntities.BPMN.Task> tasks)
        {
            foreach (PrireNor.PM.BusinessEntities.XPDL.Activity activity in activities)
            {
                if (activity.ActivityItem is PrireNor.PM.BusinessEntities.XPDL.Implementation)
                {
                    //Validar si es de tipo XPDL.Task.
                    PrireNor.PM.BusinessEntities.XPDL.Implementation implementation = activity.ActivityItem as PrireNor.PM.BusinessEntities.XPDL.Implementation;
                    if (implementation.Item is PrireNor.PM.BusinessEntities.XPDL22.Task)
                    {
                        var xpdlTask = implementation.Item as PrireNor.PM.BusinessEntities.XPDL22.Task;
                        if (xpdlTask.Item is PrireNor.PM.BusinessEntities.XPDL.TaskReference)
                        {
                            string taskRef = (xpdlTask.Item as PrireNor.PM.BusinessEntities.XPDL.TaskReference).TaskRef;
                            // A TaskRef that is not a Guid was given a generated Guid by getId
                            // when that task was built, so it is swapped for that Guid's string.
                            // For example, "T1" mapped to g becomes g.ToString() and can then
                            // match a task Id below.
                            if(this._relationId != null 
                                && this._relationId.ContainsKey(taskRef))
                            {
                               taskRef = this._relationId[taskRef].ToString();
                            }
                            // The outer loop finds the reference task that matches this activity,
                            // and the inner loop finds the task it points to.
                            foreach (PrireNor.PM.BusinessEntities.BPMN.Task bpmnTask in tasks)
                            {
                                if (bpmnTask is PrireNor.PM.BusinessEntities.BPMN.ReferenceTask)
                                {
                                   Guid activityId = ((PrireNor.PM.BusinessEntities.BPMN.BPMNElement)bpmnTask).Id;
                                   // The BPMN Id is compared with the XPDL activity Id resolved
                                   // through getId, so activities whose ids were mapped through
                                   // _relationId also match here.
                                   if (activityId.Equals(getId(activity.Id)))
                                   {
                                       foreach (PrireNor.PM.BusinessEntities.BPMN.Task task in tasks)
                                       {
                                           // Guid.ToString() yields the lowercase hyphenated form,
                                           // so taskRef only matches when it is written in that
                                           // form or came from _relationId.
                                           if (task.Id.ToString().Equals(taskRef))
                                           {
                                               (bpmnTask as PrireNor.PM.BusinessEntities.BPMN.ReferenceTask).TaskRef = task;
                                               // Stops at the first task whose Id matches.
                                               break;
                                           }
                                       }
                                       // Once the matching reference task is handled, the
                                       // remaining tasks are not checked for this activity, even
                                       // if no target was found.
                                       break;
                                   }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Walks the activities in the same way as relateReferenceTasks, but collects subprocesses
        /// once and passes them to the per-array overload.
        /// </summary>
        private void relateReferenceSubProcess(PrireNor.PM.BusinessEntities.BPMN.BusinessProcessDiagram diagram,
            PrireNor.PM.BusinessEntities.XPDL.PackageType packageType)
        {
            System.Collections.Generic.List<PrireNor.PM.BusinessEntities.BPMN.SubProcess> processes = diagram.GetSubProcesses(true);
            for (int i = 0; i < packageType.WorkflowProcesses.WorkflowProcess.Length; i++)
            {
                if (packageType.WorkflowProcesses.WorkflowProcess[i].Activities != null
                    && packageType.WorkflowProcesses.WorkflowProcess[i].Activities.Activity != null)
                {
                    relateReferenceSubProcess(packageType.WorkflowProcesses.WorkflowProcess[i].Activities.Activity, processes);
                }
                if (packageType.WorkflowProcesses.WorkflowProcess[i].ActivitySets != null
                    && packageType.WorkflowProcesses.WorkflowProcess[i].ActivitySets.ActivitySet != null)
                {
                    foreach (PrireNor.PM.BusinessEntities.XPDL.ActivitySet activitySet in packageType.WorkflowProcesses.WorkflowProcess[i].ActivitySets.ActivitySet)
                    {
                        if (activitySet.Activities != null && activitySet.Activities.Activity != null)
                        {
                            relateReferenceSubProcess(activitySet.Activities.Activity, processes);
                        }
                    }
                }
            }
        }

        //El comportamiento del subproceso (embebido o reutilizable) no se guarda en el XPMD a partir de la versión V2.4.0.0. Para guardar compatibilidad con versiones anteriores, se añadió esta validación
        private void relateReferenceSubProcess(PrireNor.PM.BusinessEntities.XPDL.Activity[] activities,
            System.Collections.Generic.List<PrireNor.PM.BusinessEntities.BPMN.SubProcess> subProcesses)
        {
            // Only activities implemented by an XPDL Reference with a non-empty ActivityId are
            // considered, and the ActivityId names the subprocess being referenced.
            foreach (PrireNor.PM.BusinessEntities.XPDL.Activity activity in activities)
            {
                if (activity.ActivityItem is PrireNor.PM.BusinessEntities.XPDL.Implementation)
                {
                    //Validar si es de tipo XPDL.Reference.
                    PrireNor.PM.BusinessEntities.XPDL.Implementation implementation = activity.ActivityItem as PrireNor.PM.BusinessEntities.XPDL.Implementation;
                    if (implementation.Item is PrireNor.PM.BusinessEntities.XPDL.Reference)
                    {
                        var xpdlSubProcess = implementation.Item as PrireNor.PM.BusinessEntities.XPDL.Reference;
                        if (!string.IsNullOrEmpty(xpdlSubProcess.ActivityId))
                        {
                            string subProcessRef = xpdlSubProcess.ActivityId;
                            // As with tasks, a non-Guid ActivityId recorded by getId is replaced
                            // by its Guid string, so it can be compared with Id.ToString() below.
                            if (this._relationId != null
                                && this._relationId.ContainsKey(subProcessRef))
                            {
                                subProcessRef = this._relationId[subProcessRef].ToString();
                            }
                            foreach (var bpmnSubProcess in subProcesses)
                            {
                                Guid activityId = bpmnSubProcess.Id;
                                // Both conditions must hold. The element must carry this
                                // activity's resolved Id and must also be a ReferenceSubProcess,
                                // so a plain subprocess with that Id is passed over.
                                if (activityId.Equals(getId(activity.Id))
                                    && bpmnSubProcess is PrireNor.PM.BusinessEntities.BPMN.ReferenceSubProcess)
                                {
                                    foreach (PrireNor.PM.BusinessEntities.BPMN.SubProcess referencedSubProcess in subProcesses)
                                    {
                                        // The referenced subprocess is searched for in the same
                                        // list by comparing Guid strings.
                                        if (referencedSubProcess.Id.ToString().Equals(subProcessRef))
                                        {
                                            //Validar que referencedSubProcess sea de tipo EmbeddedSubprocess o ReusableSubprocess.
                                            if (!(referencedSubProcess is PrireNor.PM.BusinessEntities.BPMN.EmbeddedSubProcess)
                                                && !(referencedSubProcess is PrireNor.PM.BusinessEntities.BPMN.ReusableSubProcess))
                                            {
                                                // A match that is neither embedded nor reusable ends
                                                // the search and leaves SubProcessRef unassigned.
                                                break;
                                            }
                                            (bpmnSubProcess as PrireNor.PM.BusinessEntities.BPMN.ReferenceSubProcess).SubProcessRef = referencedSubProcess;
                                            break;
                                        }
                                    }
                                    // Only the first reference subprocess that matches this
                                    // activity is handled.
                                    break;
                                }
                            }
                        }
                    }
                 }
            }

        }
        #endregion

        #region Events

        /// <summary>
        /// Visits top-level activities and activity-set activities of every workflow process, so
        /// targets are resolved at every nesting level the XPDL holds.
        /// </summary>
        private void relateIntermediateEvents(PrireNor.PM.BusinessEntities.BPMN.BusinessProcessDiagram diagram, PrireNor.PM.BusinessEntities.XPDL.PackageType packageType)
        {
            for (int i = 0; i < packageType.WorkflowProcesses.WorkflowProcess.Length; i++)
            {
                if (packageType.WorkflowProcesses.WorkflowProcess[i].Activities != null
                    && packageType.WorkflowProcesses.WorkflowProcess[i].Activities.Activity != null)
                {
                    relateIntermediateEvents(diagram, packageType.WorkflowProcesses.WorkflowProcess[i].Activities.Activity);
                }
                if (packageType.WorkflowProcesses.WorkflowProcess[i].ActivitySets != null
                    && packageType.WorkflowProcesses.WorkflowProcess[i].ActivitySets.ActivitySet != null)
                {
                    foreach (PrireNor.PM.BusinessEntities.XPDL.ActivitySet activitySet in packageType.WorkflowProcesses.WorkflowProcess[i].ActivitySets.ActivitySet)
                    {
                        if(activitySet.Activities != null && activitySet.Activities.Activity != null)
                        {
                            relateIntermediateEvents(diagram, activitySet.Activities.Activity);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For each XPDL intermediate event that names a Target, both ids are resolved through
        /// getId and looked up recursively in the diagram. Target is assigned only when the lookups
        /// give an IntermediateEvent and an Activity.
        /// </summary>
        private void relateIntermediateEvents(PrireNor.PM.BusinessEntities.BPMN.BusinessProcessDiagram diagram, PrireNor.PM.BusinessEntities.XPDL.Activity[] activities)
        {
            foreach (PrireNor.PM.BusinessEntities.XPDL.Activity activity in activities)
            {
                if (activity.ActivityItem is PrireNor.PM.BusinessEntities.XPDL22.Event)
                {
                    PrireNor.PM.BusinessEntities.XPDL22.Event xpdlEvent = (PrireNor.PM.BusinessEntities.XPDL22.Event)activity.ActivityItem;
                    if (xpdlEvent.Item is PrireNor.PM.BusinessEntities.XPDL.IntermediateEvent)
                    {
                        PrireNor.PM.BusinessEntities.XPDL.IntermediateEvent xpdlIntermediateEvent = (PrireNor.PM.BusinessEntities.XPDL.IntermediateEvent)xpdlEvent.Item;
                        // Events without a Target are left unchanged.
                        if(xpdlIntermediateEvent.Target != null)
                        {
                            PrireNor.PM.BusinessEntities.BPMN.IntermediateEvent bpmnIntermediateEvent = diagram.GetElementRecursive(getId(activity.Id)) as PrireNor.PM.BusinessEntities.BPMN.IntermediateEvent;
                            PrireNor.PM.BusinessEntities.BPMN.Activity bpmnActivity = diagram.GetElementRecursive(getId(xpdlIntermediateEvent.Target)) as PrireNor.PM.BusinessEntities.BPMN.Activity;
                            // If either lookup misses or the element is of another type, the event
                            // keeps its current Target.
                            if(bpmnIntermediateEvent != null && bpmnActivity != null)
                            {
                                bpmnIntermediateEvent.Target = bpmnActivity;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets IsThrow on each Link intermediate event in every pool's process. It descends into
        /// embedded subprocesses through the overload, which asks the subprocess rather than the
        /// diagram for connectors.
        /// </summary>
        private void UpdateLinkEventsIsThrowProperty(PrireNor.PM.BusinessEntities.BPMN.BusinessProcessDiagram diagram)
        {
            PrireNor.PM.BusinessEntities.BPMN.IntermediateEvent intermediateEvent;
            PrireNor.PM.BusinessEntities.BPMN.LinkEventDetail linkEvent;
            PrireNor.PM.BusinessEntities.BPMN.EmbeddedSubProcess subProcess;
            foreach (PrireNor.PM.BusinessEntities.BPMN.Pool pool in diagram.Pools)
            {
                foreach (PrireNor.PM.BusinessEntities.BPMN.GraphicalElement graphicalElement in pool.ProcessRef.GraphicalElements)
                {
                    intermediateEvent = graphicalElement as PrireNor.PM.BusinessEntities.BPMN.IntermediateEvent;
                    if (intermediateEvent != null)
                    {
                        if(intermediateEvent.Trigger.EventDetailType == PrireNor.PM.BusinessEntities.BPMN.EventDetailType.Link)
                        {
                            // For a Link event, the first entry of Trigger is cast to
                            // LinkEventDetail.
                            linkEvent = (PrireNor.PM.BusinessEntities.BPMN.LinkEventDetail)intermediateEvent.Trigger[0];
                            // IsThrow becomes true only when the diagram returns no connectors for
                            // the event with these arguments. For example, an empty list gives
                            // true and a list of one gives false.
                            linkEvent.IsThrow = diagram.GetElementConnectors(intermediateEvent, false, true).Count == 0;
                        }
                    }
                    else
                    {
                        // Elements that are neither intermediate events nor embedded subprocesses
                        // are skipped.
                        subProcess = ((graphicalElement as PrireNor.PM.BusinessEntities.BPMN.EmbeddedSubProcess));
                        if (subProcess != null)
                        {                            
                            UpdateLinkEventsIsThrowProperty(subProcess);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same rule as the diagram overload, but the connectors are taken from this subprocess,
        /// and recursion follows subprocesses nested to any depth.
        /// </summary>
        private void UpdateLinkEventsIsThrowProperty(PrireNor.PM.BusinessEntities.BPMN.EmbeddedSubProcess subProcess)
        {
            PrireNor.PM.BusinessEntities.BPMN.IntermediateEvent intermediateEvent;
            PrireNor.PM.BusinessEntities.BPMN.LinkEventDetail linkEvent;
            PrireNor.PM.BusinessEntities.BPMN.EmbeddedSubProcess innerSubProcess;
            foreach (PrireNor.PM.BusinessEntities.BPMN.GraphicalElement graphicalElement in subProcess.GraphicalElements)
            {
                intermediateEvent = graphicalElement as PrireNor.PM.BusinessEntities.BPMN.IntermediateEvent;
                if (intermediateEvent != null)
                {
                    if (intermediateEvent.Trigger.EventDetailType == PrireNor.PM.BusinessEntities.BPMN.EventDetailType.Link)
                    {
                        linkEvent = (PrireNor.PM.BusinessEntities.BPMN.LinkEventDetail)intermediateEvent.Trigger[0];
                        // The connector count comes from the subprocess that holds the event.
                        linkEvent.IsThrow = subProcess.GetElementConnectors(intermediateEvent, false, true).Count == 0;
                    }
                }
                else
                {
                    innerSubProcess = ((graphicalElement as PrireNor.PM.BusinessEntities.BPMN.EmbeddedSubProcess));
                    if (innerSubProcess != null)
                    {
                        UpdateLinkEventsIsThrowProperty(innerSubProcess);
                    }
                }
            }
        }
        #endregion

        #region Graphical

        /// <summary>
        /// Puts the element in the first pool, other than the main pool, whose rectangle contains
        /// the element's centre, and falls back to the main pool. If there is no main pool and no
        /// pool contains the element, it is added nowhere.
        /// </summary>
        private void addElementToContainer(PrireNor.PM.BusinessEntities.BPMN.BusinessProcessDiagram diagram, PrireNor.PM.BusinessEntities.BPMN.GraphicalElement element)
        {
            PrireNor.PM.BusinessEntities.BPMN.Pool mainPool = null;
            PrireNor.PM.BusinessEntities.BPMN.Pool containerPool = null;
            foreach (PrireNor.PM.BusinessEntities.BPMN.Pool pool in diagram.Pools)
            {
                // The main pool is never tested for containment; it is only remembered as the
                // fallback. For example, with pools [Main, A] and a centre inside A, the element
                // goes to A.
                if (pool.MainPool)
                {
                    mainPool = pool;
                }
                else if (pool.GraphicalProperties.IsPointInRectangle(element.GraphicalProperties.Center))
                {
                    pool.ProcessRef.GraphicalElements.Add(element);
                    containerPool = pool;
                    break;
                }
            }
            // The fallback applies only when the loop found no containing pool.
            if (containerPool == null && mainPool != null)
            {
                mainPool.ProcessRef.GraphicalElements.Add(element);
            }
        }

        /// <summary>
        /// Copies size, colours, position, expanded state and formatting from the first
        /// NodeGraphicsInfo entry into graphicalProperties and returns that same object. With no
        /// entries, the properties are returned unchanged.
        /// </summary>
        private PrireNor.PM.BusinessEntities.Common.GraphicalProperties setElementGraphicsInfo(PrireNor.PM.BusinessEntities.Common.GraphicalProperties graphicalProperties,
            PrireNor.PM.BusinessEntities.XPDL.NodeGraphicsInfos graphicsInfos,
            PrireNor.PM.BusinessEntities.Common.GraphicalProperties defaultGraphicalProperties,
            bool viewExpanded)
        {
            if (graphicsInfos != null && graphicsInfos.NodeGraphicsInfo != null)
            {
                foreach (PrireNor.PM.BusinessEntities.XPDL.NodeGraphicsInfo graphicInfo in graphicsInfos.NodeGraphicsInfo)
                {
                    graphicalProperties.BorderVisible = graphicInfo.BorderVisible;
                    // The defaults are used only when both Width and Height are zero. For example,
                    // width 0 with height 40 keeps 0 and 40 as given.
                    if (graphicInfo.Width == 0 && graphicInfo.Height == 0)
                    {
                        graphicalProperties.Width = defaultGraphicalProperties.Width;
                        graphicalProperties.Height = defaultGraphicalProperties.Height;
                    }
                    else
                    {
                        graphicalProperties.Width = (float)graphicInfo.Width;
                        graphicalProperties.Height = (float)graphicInfo.Height;
                    }

                    // The Black starting value is always replaced by one of the two branches.
                    var color = System.Drawing.Color.Black;
                    if (graphicInfo.BorderColor == null)
                    {
                        color = defaultGraphicalProperties.BorderColor;
                    }
                    else
                    {
                        color = this.GetColor(graphicInfo.BorderColor, false);
                    }
                    // A resolved colour whose ARGB value is zero leaves BorderColor as it was
                    // instead of overwriting it.
                    if (color.ToArgb() != 0)  //Transparent color = 0
                    {
                        graphicalProperties.BorderColor = color;
                    }

                    // The fill colour follows the same pattern as the border. It is taken from the
                    // default BackgroundColor when absent, and it is skipped when its ARGB value
                    // is zero.
                    color = System.Drawing.Color.White;
                    if (graphicInfo.FillColor == null)
                    {
                        color = defaultGraphicalProperties.BackgroundColor;
                    }
                    else
                    {
                        color = this.GetColor(graphicInfo.FillColor, true);
                    }
                    if (color.ToArgb() != 0)  //Transparent color = 0
                    {
                        graphicalProperties.BackgroundColor = color;
                    }
                    // Each axis is optional on its own, so an unspecified X or Y keeps its
                    // existing value.
                    if (graphicInfo.Coordinates != null)
                    {
                        if (graphicInfo.Coordinates.XCoordinateSpecified)
                        {
                            graphicalProperties.X = (float)graphicInfo.Coordinates.XCoordinate;
                        }
                        if (graphicInfo.Coordinates.YCoordinateSpecified)
                        {
                            graphicalProperties.Y = (float)graphicInfo.Coordinates.YCoordinate;
                        }
                    }
                    // The stored expanded state is used only when Expanded, ExpandedWidth and
                    // ExpandedHeight are all specified. Otherwise, with viewExpanded set, the
                    // expanded size is the entry's raw Width and Height, not the defaults, so 0 by
                    // 0 stays 0 even though Width took the default.
                    if (graphicInfo.ExpandedSpecified && graphicInfo.ExpandedWidthSpecified && graphicInfo.ExpandedHeightSpecified)
                    {
                        graphicalProperties.Expanded = graphicInfo.Expanded;
                        graphicalProperties.ExpandedWidth = (float)graphicInfo.ExpandedWidth;
                        graphicalProperties.ExpandedHeight = (float)graphicInfo.ExpandedHeight;
                    }
                    else if (viewExpanded)
                    {
                        graphicalProperties.Expanded = viewExpanded;
                        graphicalProperties.ExpandedWidth = (float)graphicInfo.Width;
                        graphicalProperties.ExpandedHeight = (float)graphicInfo.Height;
                    }
                    // Formatting is copied only when present; otherwise the existing Formatting
                    // values stay.
                    if (graphicInfo.Formatting != null)
                    {
                        this.setFormatting(graphicalProperties, graphicInfo.Formatting);
                    }
                    // Only the first graphics entry is applied; later entries are ignored.
                    break;
                }
            }
            return graphicalProperties;
        }

        /// <summary>
        /// Alignment is matched, case-sensitively, against the StringAlignment names Center, Far
        /// and Near. Any other string leaves the alignment unchanged, while every other formatting
        /// field is copied as it is.
        /// </summary>
        private void setFormatting(PrireNor.PM.BusinessEntities.Common.GraphicalProperties graphicalProperties, PrireNor.PM.BusinessEntities.XPDL22.Font formatting)
        {
            if (formatting.Alignment == System.Drawing.StringAlignment.Center.ToString())
            {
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
            graphicalProperties.Formatting.Bold = formatting.Bold;
            // FromArgb(int) reads the stored integer as a packed 32-bit ARGB colour.
            graphicalProperties.Formatting.ColorFont = System.Drawing.Color.FromArgb(formatting.ColorFont);
            graphicalProperties.Formatting.FontName = formatting.FontName;
            graphicalProperties.Formatting.Italic = formatting.Italic;
            graphicalProperties.Formatting.SizeFont = (float)formatting.SizeFont;
            graphicalProperties.Formatting.Strikeout = formatting.Strikeout;
            graphicalProperties.Formatting.Underline = formatting.Underline;
        }

        /// <summary>
        /// Always replaces the connector's GraphicalProperties with a new instance, so earlier
        /// values are lost. Colour, ports, bend points and formatting then come from the first
        /// ConnectorGraphicsInfo only.
        /// </summary>
        private void setConnectingObjectGraphicInfo(PrireNor.PM.BusinessEntities.BPMN.ConnectingObject connObj, PrireNor.PM.BusinessEntities.XPDL.ConnectorGraphicsInfos graphicInfos)
        {

            connObj.GraphicalProperties = new PrireNor.PM.BusinessEntities.Common.GraphicalProperties();
            if (graphicInfos != null && graphicInfos.ConnectorGraphicsInfo != null)
            {
                foreach (PrireNor.PM.BusinessEntities.XPDL.ConnectorGraphicsInfo graphicInfo in graphicInfos.ConnectorGraphicsInfo)
                {
                    // The border colour is passed straight to GetColor, with no default and no
                    // zero-ARGB check.
                    connObj.GraphicalProperties.BorderColor = this.GetColor(graphicInfo.BorderColor, false);
                    connObj.SourcePort = graphicInfo.FromPort;
                    connObj.TargetPort = graphicInfo.ToPort;
                    if (graphicInfo.Coordinates != null)
                    {
                        System.Collections.Generic.List<System.Drawing.PointF> points = new System.Collections.Generic.List<System.Drawing.PointF>();
                        foreach (PrireNor.PM.BusinessEntities.XPDL.Coordinates coordinates in graphicInfo.Coordinates)
                        {
                            points.Add(new System.Drawing.PointF((float)coordinates.XCoordinate, (float)coordinates.YCoordinate));
                        }
                        // The existing Points are replaced only when at least two coordinates are
                        // given. With one or none they stay as they were, and X and Y are taken
                        // from the first point.
                        if (points.Count > 1)
                        {
                            connObj.Points.Clear();
                            connObj.Points.AddRange(points);
                            connObj.GraphicalProperties.X = points[0].X;
                            connObj.GraphicalProperties.Y = points[0].Y;
                        }
                    }
                    if (graphicInfo.Formatting != null)
                    {
                        this.setFormatting(connObj.GraphicalProperties, graphicInfo.Formatting);
                    }
                    // Only the first connector graphics entry is applied.
                    break;
                }
            }
        }
        #endregion

        #region Common

        /// <summary>
        /// Turns an XPDL id into a Guid. A valid Guid string is parsed directly, and any other
        /// string gets a generated Guid that is stored in _relationId, so calling again with "Act1"
        /// returns the same Guid. A null or empty id yields a fresh Guid on each call, and it is
        /// not recorded.
        /// </summary>
        private System.Guid getId(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                id = System.Guid.NewGuid().ToString();
            }
            if (this.validateGuid(id))
            {
                return new System.Guid(id);
            }
            else
            {
                System.Guid newGuid = System.Guid.NewGuid();
                if (this._relationId == null)
                {
                    // The dictionary is created on first need, which is why readers of _relationId
                    // check it for null.
                    this._relationId = new System.Collections.Generic.Dictionary<string, System.Guid>();
                }
                // The first Guid generated for a string is kept, and the newGuid made on later
                // calls is discarded in favour of the stored value.
                if (!this._relationId.ContainsKey(id))
                {
                    this._relationId.Add(id, newGuid);
                }
                else
                {
                    newGuid = this._relationId[id];
                }
                return newGuid;
            }
        }

        /// <summary>
        /// Reports whether the Guid constructor accepts the string. Any exception thrown while
        /// parsing counts as invalid.
        /// </summary>
        private bool validateGuid(string id)
        {
            try
            {
                System.Guid guid = new System.Guid(id);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Writes from BPMN to XPDL. Standard and MultiInstance each get a new Loop with the
        /// matching item and LoopType, and any other LoopType leaves xpdlActivity.Loop untouched.
        /// </summary>
        private void setLoopPropertiesToXPDL(PrireNor.PM.BusinessEntities.BPMN.Activity bpmnActivity, PrireNor.PM.BusinessEntities.XPDL.Activity xpdlActivity)
        {
            if (bpmnActivity.LoopType == PrireNor.PM.BusinessEntities.BPMN.LoopType.Standard)
            {
                xpdlActivity.Loop = new PrireNor.PM.BusinessEntities.XPDL22.Loop();
                xpdlActivity.Loop.Item = new PrireNor.PM.BusinessEntities.XPDL22.LoopStandard();
                xpdlActivity.Loop.LoopType = PrireNor.PM.BusinessEntities.XPDL.LoopLoopType.Standard;
            }
            else if (bpmnActivity.LoopType == PrireNor.PM.BusinessEntities.BPMN.LoopType.MultiInstance)
            {
                xpdlActivity.Loop = new PrireNor.PM.BusinessEntities.XPDL22.Loop();
                xpdlActivity.Loop.Item = new PrireNor.PM.BusinessEntities.XPDL22.LoopMultiInstance();
                xpdlActivity.Loop.LoopType = PrireNor.PM.BusinessEntities.XPDL.LoopLoopType.MultiInstance;
            }
        }

        /// <summary>
        /// Maps the XPDL test time to the BPMN enum. Any value other than BEFORE yields After.
        /// </summary>
        private PrireNor.PM.BusinessEntities.BPMN.TestTime GetTestTime(PrireNor.PM.BusinessEntities.XPDL.LoopStandardTestTime testTime)
        {
            switch (testTime)
            {
                case PrireNor.PM.BusinessEntities.XPDL.LoopStandardTestTime.AFTER:
                    return PrireNor.PM.BusinessEntities.BPMN.TestTime.After;
                case PrireNor.PM.BusinessEntities.XPDL.LoopStandardTestTime.BEFORE:
                    return PrireNor.PM.BusinessEntities.BPMN.TestTime.Before;
            }
            return PrireNor.PM.BusinessEntities.BPMN.TestTime.After;
        }
        #endregion
    }
}
