/*
 * Rewrites BPMN diagram elements in one of two ways: an embedded sub-process becomes a call
 * activity whose called process sits in a newly created diagram, or a single task becomes a
 * collapsed embedded sub-process. Execute finds the diagram, checks the element list and picks a
 * path by the refactor type. Each path finds its target either at the top level of a participant's
 * process or inside the given sub-process. It then edits the model collections directly and raises
 * remove, add or change events through the ElementManager so listeners can mirror each step. The
 * command has no undo and stays off the undo list.
 */
using System;
using System.IO;
using System.Collections.Generic;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.EventArgs;
using PrireNor.PM.BusinessEntities.Util;
using PrireNor.PM.BusinessEntities.User;
using PrireNor.PM.Persistence;
using PrireNor.PM.Persistence.Providers;

namespace PrireNor.PM.BusinessLogic.Command
{
    /// <summary>
    /// This command refactors elements in the BPMN model.
    /// </summary>
    class RefactorElementsCommand : BaseCommand<RefactorEventArgs>
    {
        #region Fields

        /// <summary>
        /// The command definition
        /// </summary>
        private RefactorEventArgs _commandArgs;
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="RefactorElementsCommand" /> class.
        /// </summary>
        /// <param name="commandArgs">The command arguments.</param>
        /// <param name="model">The model.</param>
        /// <param name="elementManager">The element manager.</param>
        public RefactorElementsCommand(RefactorEventArgs commandArgs, DiagramModel model, ElementManager elementManager)
            : base(model, elementManager)
        {
            _commandArgs = commandArgs;
            // Undo always returns false for this command, so it is kept off the undo list.
            this.AddToUndoList = false;
        }
        #endregion

        #region Command common members

        /// <summary>
        /// Gets the command definition which was used to initialize the command.
        /// </summary>
        /// <value>The command args.</value>
        public override RefactorEventArgs CommandArgs
        {
            get { return _commandArgs; }
        }

        /// <summary>
        /// Gets the type of the command.
        /// </summary>
        /// <value>The type of the command.</value>
        public override CommandType CommandType
        {
            get { return CommandType.RefactorElements; }
        }

        /// <summary>
        /// Gets a brief description of the command.
        /// </summary>
        /// <value>The description.</value>
        public override string Description
        {
            get { return "Elements refactor"; }
        }

        /// <summary>
        /// Executes the command and returns a value indicating whether the result is successful. Typically when executed, commands will raise their respective events via the <see cref="ElementManager" />.
        /// </summary>
        /// <returns>True if the execution was successful and should be added to the undo list; otherwise false.</returns>
        public override bool Execute()
        {
            // The diagram is looked up by the Id from the arguments; if none is found, nothing
            // changes and the command fails.
            Collaboration diagram = DiagramModel.Diagrams[this.CommandArgs.DiagramId];
            if (diagram == null)
            {
                return false;
            }
            // Both refactors read only the first entry of Elements, so a null or empty list fails
            // here before any lookup.
            if (this.CommandArgs.Elements == null || this.CommandArgs.Elements.Count == 0)
            {
                return false;
            }

            // Any RefactorType other than the two handled cases falls through to the final return
            // false.
            switch (this.CommandArgs.Type)
            {
                case RefactorType.EmbeddedToReusableSubProcess:
                    return this.DoEmbeddedToReusableSubProcess(diagram, this.CommandArgs);
                case RefactorType.TasksToEmbeddedSubProcess:
                    return this.DoTasksToEmbeddedSubProcess(diagram, this.CommandArgs);
            }

            return false;
        }

        /// <summary>
        /// Undoes the actions performed in the <see cref="ICommand.Execute" /> method.
        /// </summary>
        /// <returns>True if the Undo action was reversed; otherwise false.</returns>
        public override bool Undo()
        {
            return false;
        }

        #endregion

        /// <summary>
        /// Does the embedded to reusable sub process.
        /// </summary>
        /// <param name="diagram">The diagram.</param>
        /// <param name="args">The args.</param>
        /// <returns></returns>
        private bool DoEmbeddedToReusableSubProcess(Collaboration diagram, RefactorEventArgs args)
        {
            Participant participant = null;
            SubProcess subProcess = null;
            SubProcess parentForSub = null;
            // A null SubProcessId means the element sits at the top level of a participant's
            // process; GetElement fills participant through the ref parameter. Otherwise the
            // element is looked up among the children of that sub-process.
            if (args.SubProcessId == null)
            {
                BaseElement element = args.Elements[0];
                GraphicalElementBase graphicalElement = BPMN20ModelUtil.GetElement(diagram, element.Id, ref participant);
                // Participant must be non-null here. Later, a non-null participant chooses the
                // top-level branch when the sub-process is replaced, and parentForSub is used
                // otherwise.
                if (graphicalElement != null && participant != null)
                {
                    subProcess = graphicalElement as SubProcess;
                }
            }
            else
            {
                parentForSub = BPMN20ModelUtil.GetSubProcess(diagram, args.SubProcessId.Value);
                if (parentForSub != null)
                {
                    BaseElement element = args.Elements[0];
                    subProcess = parentForSub.GetGraphicalElement(element.Id) as SubProcess;
                }
            }
            // If no sub-process matched, every step is skipped but the method still returns true.
            if (subProcess != null)
            {
                //1. Create a new BPMN diagram
                Collaboration newDiagram = new Collaboration();
                // The new diagram gets a generated name and one main participant.
                // Participants[0].Process of that participant receives the moved elements and
                // becomes the called process.
                newDiagram.DisplayName = CommandHelper.GetNewDiagramName(this.DiagramModel, false);
                newDiagram.Participants.Add(CommandHelper.CreateMainParticipant());
                newDiagram.HasChanged = true;
                this.DiagramModel.Diagrams.Add(newDiagram);
                // In a collaborative model the new diagram is locked at once to the current user,
                // with a UTC timestamp.
                if (this.DiagramModel.ModelInfo.IsInCollaboration)
                {
                    newDiagram.LockInfo.IsLocked = true;
                    newDiagram.LockInfo.LockDate = DateTime.UtcNow;
                    newDiagram.LockInfo.UserName = UserInfo.CurrentUserName;
                }
                DiagramEventArgs diagramAdded = new DiagramEventArgs(CommandType.AddDiagram.ToString(), newDiagram);
                // The AddDiagram event is raised before any elements are moved, so the diagram
                // already exists for listeners when the AddElement events below name it.
                this.ElementManager.OnCommandExecuted(diagramAdded);
                //2. Copy the elementes of the sub-process to the new diagram
                subProcess.GraphicalElements.Sort(
                    new Runtime.GraphicalElementComparer<GraphicalElementBase>());
                // The array is a snapshot, so both loops below walk a fixed list while elements
                // are removed from the sub-process's FlowElements and Artifacts collections.
                GraphicalElementBase[] graphicalElements = subProcess.GraphicalElements.ToArray();
                foreach (GraphicalElementBase graphicalElement in graphicalElements)
                {
                    // Flow elements and artifacts are moved into the new process's matching
                    // collections. Every element in the snapshot is moved, including implicit
                    // events.
                    if (graphicalElement is FlowElement)
                    {
                        subProcess.FlowElements.Remove((FlowElement)graphicalElement);
                        newDiagram.Participants[0].Process.FlowElements.Add((FlowElement)graphicalElement);
                    }
                    else
                    {
                        subProcess.Artifacts.Remove((Artifact)graphicalElement);
                        newDiagram.Participants[0].Process.Artifacts.Add((Artifact)graphicalElement);
                        //Copy bitmaps of BusinessRule elements
                        if (graphicalElement.ElementType == ElementType.BusinessRuleTask)
                        {
                            // The image belongs to the source diagram's image folder and is named
                            // after the element Id plus ".png".
                            string folderPath = PersistenceUtil.GetFolderPath(this.DiagramModel,
                                diagram.Id, ModelerSpecialFolder.ImageArtifactImages);
                            string sourceFile = Path.Combine(folderPath, string.Concat(graphicalElement.Id,
                                ".png"));
                            if (File.Exists(sourceFile))
                            {
                                string destFolder = PersistenceUtil.GetFolderPath(this.DiagramModel,
                                    newDiagram.Id, ModelerSpecialFolder.ImageArtifactImages);
                                if (!Directory.Exists(destFolder))
                                {
                                    Directory.CreateDirectory(destFolder);
                                }
                                string destFile = Path.Combine(destFolder, string.Concat(graphicalElement.Id,
                                    ".png"));
                                // Copying and then deleting the source moves the image, so it
                                // exists only under the new diagram's folder. The destination
                                // folder is created first if it is missing.
                                PersistenceUtil.CopyFileRetry(sourceFile, destFile);
                                File.Delete(sourceFile);
                            }
                        }
                    }
                }
                //3. Remove elements from the parent (except events start/end)
                foreach (GraphicalElementBase graphicalElement in graphicalElements)
                {
                    Event e = graphicalElement as Event;
                    // Implicit events were moved in step 2, but no remove or add events are raised
                    // for them.
                    if (e == null || e.EventType != EventType.Implicit)
                    {
                        GraphicalElementEventArgs removeArgs = new GraphicalElementEventArgs(
                            CommandType.RemoveElement.ToString(), args.DiagramId, subProcess.Id);
                        removeArgs.GraphicalElement = graphicalElement;
                        // The remove event names the old sub-process's Id as its container, in the
                        // original diagram.
                        this.ElementManager.OnCommandExecuted(removeArgs);
                        if (graphicalElement is SubProcess)
                        {
                            // A nested sub-process also has remove events raised for its children
                            // through CommandHelper.DeleteChildren.
                            CommandHelper.DeleteChildren(removeArgs, (SubProcess)graphicalElement,
                                this.ElementManager, false);
                        }
                        //4. Add elements to new diagram
                        removeArgs.DiagramId = newDiagram.Id;
                        removeArgs.SubProcessId = null;
                        removeArgs.GraphicalElement = graphicalElement;
                        removeArgs.ElementType = ElementFactory.GetElementFactory().GetElementType(
                            graphicalElement);
                        removeArgs.CommandName = CommandType.AddElement.ToString();
                        this.ElementManager.OnCommandExecuted(removeArgs);
                    }
                }
                //5. Change the element type
                CallActivity callActivity = new CallActivity();
                // The call activity keeps the sub-process's Id and copies its properties and
                // graphics, so the ChangeElementType event names the same element that it
                // replaces.
                callActivity.Id = subProcess.Id;
                callActivity.CopyFrom(subProcess);
                callActivity.GraphicalProperties.CopyValues(subProcess.GraphicalProperties);
                // The call activity now refers to the process that holds the moved elements.
                callActivity.CalledElementRef = newDiagram.Participants[0].Process;
                // The swap happens in whichever container held the sub-process: the participant's
                // process or parentForSub.
                if (participant != null)
                {
                    participant.Process.FlowElements.Remove(subProcess);
                    participant.Process.FlowElements.Add(callActivity);
                }
                else
                {
                    parentForSub.FlowElements.Remove(subProcess);
                    parentForSub.FlowElements.Add(callActivity);
                }
                GraphicalElementEventArgs changeElementArgs = new GraphicalElementEventArgs(CommandType.ChangeElementType.ToString(),
                    args.DiagramId);
                // The original SubProcessId is passed on, so the change is reported in the same
                // container where the sub-process lived.
                changeElementArgs.SubProcessId = args.SubProcessId;
                changeElementArgs.GraphicalElement = callActivity;
                this.ElementManager.OnCommandExecuted(changeElementArgs);
            }

            return true;
        }

        /// <summary>
        /// Does the tasks to embedded sub process.
        /// </summary>
        /// <param name="diagram">The diagram.</param>
        /// <param name="args">The args.</param>
        /// <returns></returns>
        private bool DoTasksToEmbeddedSubProcess(Collaboration diagram, RefactorEventArgs args)
        {
            // Only a single selected task is converted; a selection of any other size returns
            // false.
            if (args.Elements.Count == 1)
            {
                Participant participant = null;
                Task task = null;
                SubProcess subProcess = null;
                // This is the same lookup as in the other refactor: top level when SubProcessId is
                // null, otherwise the given sub-process's children. The element must be a Task.
                if (args.SubProcessId == null)
                {
                    BaseElement element = args.Elements[0];
                    GraphicalElementBase graphicalElement = BPMN20ModelUtil.GetElement(diagram, element.Id, ref participant);
                    if (graphicalElement != null && participant != null)
                    {
                        task = graphicalElement as Task;
                    }
                }
                else
                {
                    subProcess = BPMN20ModelUtil.GetSubProcess(diagram, args.SubProcessId.Value);
                    if (subProcess != null)
                    {
                        BaseElement element = args.Elements[0];
                        task = subProcess.GetGraphicalElement(element.Id) as Task;
                    }
                }

                if (task != null)
                {
                    ElementDescriptor descriptor = new ElementDescriptor();
                    descriptor.Type = ElementType.SubProcess;
                    SubProcess embeddedSubProcess = (SubProcess)ElementFactory.GetElementFactory().Create(descriptor);
                    // The new sub-process keeps the task's Id and copies its properties and
                    // graphics.
                    embeddedSubProcess.Id = task.Id;
                    embeddedSubProcess.CopyFrom(task);
                    embeddedSubProcess.GraphicalProperties.CopyValues(task.GraphicalProperties);
                    // The copied size is replaced by the configured default size for a
                    // sub-process.
                    embeddedSubProcess.GraphicalProperties.Size = ElementManager.ElementConfigurationManager.GetDefaultElementSize(embeddedSubProcess);
                    embeddedSubProcess.GraphicalProperties.Expanded = false;
                    // The expanded size is three times the collapsed size in each direction; for
                    // example, a collapsed size of 100 by 60 gives an expanded size of 300 by 180.
                    embeddedSubProcess.GraphicalProperties.ExpandedWidth = embeddedSubProcess.GraphicalProperties.Width * 3;
                    embeddedSubProcess.GraphicalProperties.ExpandedHeight = embeddedSubProcess.GraphicalProperties.Height * 3;

                    // The task is removed from its container before the remove event is raised,
                    // and the sub-process is added only after that event.
                    if (participant != null)
                    {
                        participant.Process.FlowElements.Remove(task);
                    }
                    else
                    {
                        subProcess.FlowElements.Remove(task);
                    }

                    GraphicalElementEventArgs removeArgs = new GraphicalElementEventArgs(CommandType.RemoveElement.ToString());
                    removeArgs.DiagramId = args.DiagramId;
                    removeArgs.SubProcessId = args.SubProcessId;
                    removeArgs.GraphicalElement = task;
                    // The remove event is raised for the task in its original container: the same
                    // diagram, and the same SubProcessId as the input.
                    this.ElementManager.OnCommandExecuted(removeArgs);

                    if (participant != null)
                    {
                        participant.Process.FlowElements.Add(embeddedSubProcess);
                    }
                    else
                    {
                        subProcess.FlowElements.Add(embeddedSubProcess);
                    }
                    // The argument object is reused for the add event. DiagramId and SubProcessId
                    // are left as they are, so the new sub-process is reported in the same
                    // container the task came from.
                    removeArgs.GraphicalElement = embeddedSubProcess;
                    removeArgs.ElementType = descriptor;
                    removeArgs.CommandName = CommandType.AddElement.ToString();
                    this.ElementManager.OnCommandExecuted(removeArgs);
                    // Success is reported only when a task was found and replaced; a missing task
                    // or a non-task element reaches the final return false.
                    return true;
                }
            }
            return false;
        }

        #region Disposable objects

        /// <summary>
        /// Releases unmanaged resources and performs other cleanup operations before the
        /// <see cref="RefactorElementsCommand" /> is reclaimed by garbage collection.
        /// </summary>
        /// <param name="disposing">True to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // The base class cleans up first, then the stored arguments are disposed and cleared
            // so that a second Dispose call skips them.
            base.Dispose(disposing);
            if (disposing)
            {
                if (_commandArgs != null)
                {
                    _commandArgs.Dispose();
                    _commandArgs = null;
                }
            }
        }
        #endregion
    }
}
