/*
 * Models a sub-process drawn inside its parent and answers lookups over its content: two lists of
 * child graphical elements and groups, plus ad-hoc settings. Searches for tasks, events,
 * sub-processes, parents and elements walk GraphicalElements. Most of them go depth-first into
 * nested EmbeddedSubProcess children, so a whole tree of nested sub-processes can be reached from
 * the outer one. Clone builds a new instance and fills it through CopyFrom, which copies list
 * entries by reference. Connector lookups hand GraphicalElements to
 * BusinessProcessDiagram.GetElementConnectors.
 */
using System;
using AdHocOrdering = PrireNor.PM.BusinessEntities.BPMN20.AdHocOrdering;
using System.Collections.Generic;
using PrireNor.PM.BusinessEntities.Common;

namespace PrireNor.PM.BusinessEntities.BPMN
{
    [Serializable]
    public class EmbeddedSubProcess : SubProcess, IGraphicalElementContainer<GraphicalElement>
    {
        private bool adHoc;
        /// <summary>
        /// Ad-hoc ordering starts as Parallel until it is set or copied.
        /// </summary>
        private AdHocOrdering adHocOrdering = AdHocOrdering.Parallel;
        private Expression adHocCompletionConditon;

        /// <summary>
        /// Both lists must exist before CopyFrom runs, because it clears and refills them and their
        /// setters are private; Clone relies on this.
        /// </summary>
        public EmbeddedSubProcess()
        {
            this.GraphicalElements = new List<GraphicalElement>();
            this.Groups = new List<Group>();
        }

        #region Properties
        public override ElementType ElementType
        {
            get { return ElementType.EmbeddedSubProcess; }
        }

        public override SubProcessType SubProcessType
        {
            get { return SubProcessType.Embedded; }
        }

        public List<GraphicalElement> GraphicalElements
        {
            get; 
            private set;
        }

        public bool AdHoc
        {
            get { return this.adHoc; }
            set { this.adHoc = value; }
        }

        public AdHocOrdering AdHocOrdering
        {
            get { return this.adHocOrdering; }
            set { this.adHocOrdering = value; }
        }

        public Expression AdHocCompletionConditon
        {
            get { return this.adHocCompletionConditon; }
            set { this.adHocCompletionConditon = value; }
        }

        public List<Group> Groups
        {
            get; 
            private set;
        }
        #endregion

        #region Methods

        public override void CopyFrom(object obj)
        {
            base.CopyFrom(obj);

            EmbeddedSubProcess source = obj as EmbeddedSubProcess;
            if (source != null)
            {
                // The target lists are emptied and refilled with the same element objects, so the
                // copy and the source share their children. An edit to a child through one is seen
                // through the other.
                this.GraphicalElements.Clear();
                foreach (GraphicalElement child in source.GraphicalElements)
                {
                    this.GraphicalElements.Add(child);
                }

                this.Groups.Clear();
                foreach (Group child in source.Groups)
                {
                    this.Groups.Add(child);
                }

                this.adHoc = source.adHoc;
                this.adHocOrdering = source.adHocOrdering;
                // A null completion condition on the source is skipped, leaving this object's
                // current one in place. Otherwise the copy gets its own Expression through Clone.
                if (source.adHocCompletionConditon != null)
                {
                    this.adHocCompletionConditon = (Expression)source.adHocCompletionConditon.Clone();
                }
            }
        }

        public override object Clone()
        {
            EmbeddedSubProcess sp = new EmbeddedSubProcess();
            sp.CopyFrom(this);
            return sp;
        }

        public List<ConnectingObject> GetConnectors(ConnectingObjectType connectorType)
        {
            // Only direct children are checked, so connectors inside nested sub-processes are not
            // returned. An empty list comes back when none match.
            List<ConnectingObject> connectors = new List<ConnectingObject>();
            foreach (GraphicalElement child in this.GraphicalElements)
            {
                if (child is ConnectingObject)
                {
                    ConnectingObject connector = (ConnectingObject)child;
                    if (connector.ConnectingObjectType == connectorType)
                    {
                        connectors.Add(connector);
                    }
                }
            }
            return connectors;
        }

        public List<ConnectingObject> GetElementConnectors(GraphicalElement graphicalElement,
                                                           bool input, bool output)
        {
            // Passes false and SequenceFlow as the last arguments, whereas the overload below
            // passes true with the caller's type. How that flag is used is decided by
            // BusinessProcessDiagram.GetElementConnectors.
            return BusinessProcessDiagram.GetElementConnectors(this.GraphicalElements,
                                                               graphicalElement, input, output, false, 
                                                               ConnectingObjectType.SequenceFlow);
        }

        public List<ConnectingObject> GetElementConnectors(GraphicalElement graphicalElement,
                                                           bool input, bool output, ConnectingObjectType connectorType)
        {
            return BusinessProcessDiagram.GetElementConnectors(this.GraphicalElements, 
                                                               graphicalElement, input, output, true, connectorType);
        }

        /// <summary>
        /// Gets the embedded sub process.
        /// </summary>
        /// <param name="subProcessId">The sub process id.</param>
        /// <returns></returns>
        public EmbeddedSubProcess GetEmbeddedSubProcess(Guid subProcessId)
        {
            // Searches depth-first: each EmbeddedSubProcess child is tested by Id and, on a miss,
            // searched inside before the next sibling is tried. This instance itself is never
            // matched, and null comes back when nothing is found. Example: if this holds B and B
            // holds C, asking for C's Id misses at B, then B's own search returns C.
            EmbeddedSubProcess graphicalElement = null;
            foreach (GraphicalElement child in this.GraphicalElements)
            {
                if (child is EmbeddedSubProcess)
                {
                    if (child.Id.CompareTo(subProcessId) == 0)
                    {
                        graphicalElement = (EmbeddedSubProcess)child;
                        break;
                    }
                    else
                    {
                        graphicalElement = ((EmbeddedSubProcess)child).GetEmbeddedSubProcess(subProcessId);
                        if (graphicalElement != null)
                        {
                            break;
                        }
                    }
                }
            }
            return graphicalElement;
        }

        /// <summary>
        /// Gets the graphical element.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns></returns>
        public GraphicalElement GetGraphicalElement(string id)
        {
            // The string goes through new Guid, so a null or badly formatted id throws instead of
            // returning null.
            return GetGraphicalElement(new Guid(id));
        }

        public GraphicalElement GetGraphicalElement(Guid id)
        {
            // Only direct children are searched, not nested sub-processes. The Groups list is
            // checked only when no child matched.
            GraphicalElement graphicalElement = null;
            foreach (GraphicalElement child in this.GraphicalElements)
            {
                if (child.Id.CompareTo(id) == 0)
                {
                    graphicalElement = child;
                    break;
                }
            }

            if (graphicalElement == null)
            {
                graphicalElement = GetGroup(id);
            }
            return graphicalElement;
        }

        public Group GetGroup(Guid groupId)
        {
            // Returns null when no group in Groups has the given Id.
            Group group = null;
            foreach (Group child in this.Groups)
            {
                if (child.Id.CompareTo(groupId) == 0)
                {
                    group = child;
                    break;
                }
            }
            return group;
        }

        public EmbeddedSubProcess GetParentSubProcess(GraphicalElement childElement)
        {
            // Returns the sub-process whose GraphicalElements directly contain childElement,
            // searching nested sub-processes depth-first. A null element, or one with this
            // sub-process's own Id, gives null. Example: if this is A holding B and B holds X, A's
            // search misses X at B, recurses, and B returns itself.
            EmbeddedSubProcess subProcess = null;
            if (childElement != null)
            {
                Guid tmp = this.Id;
                if (tmp.CompareTo(childElement.Id) != 0)
                {
                    foreach (GraphicalElement child in this.GraphicalElements)
                    {
                        if (child.Id.CompareTo(childElement.Id) == 0)
                        {
                            subProcess = this;
                            break;
                        }
                        else if (child is EmbeddedSubProcess)
                        {
                            subProcess = ((EmbeddedSubProcess)child).GetParentSubProcess(childElement);
                            if (subProcess != null)
                            {
                                break;
                            }
                        }
                    }
                }
            }
            return subProcess;
        }

        public List<Task> GetTasks()
        {
            // Collects tasks that are direct children or sit one level inside a Group found in
            // GraphicalElements. Elements of the Groups list and nested sub-processes are not
            // visited.
            List<Task> tasks = new List<Task>();
            foreach (GraphicalElement child in this.GraphicalElements)
            {
                if (child is Task)
                {
                    tasks.Add(child as Task);
                }
                else if (child is Group)
                {
                    Group group = (Group)child;
                    foreach (GraphicalElement child1 in group.GraphicalElements)
                    {
                        if (child1 is Task)
                        {
                            tasks.Add(child1 as Task);
                        }
                    }
                }
            }
            return tasks;
        }

        public List<Event> GetEvents()
        {
            // Uses the same walk as GetTasks: direct children plus one level inside Group
            // children, with no descent into nested sub-processes.
            List<Event> events = new List<Event>();
            foreach (GraphicalElement child in this.GraphicalElements)
            {
                if (child is Event)
                {
                    events.Add(child as Event);
                }
                else if (child is Group)
                {
                    Group group = (Group)child;
                    foreach (GraphicalElement child1 in group.GraphicalElements)
                    {
                        if (child1 is Event)
                        {
                            events.Add(child1 as Event);
                        }
                    }
                }
            }
            return events;
        }

        public void GetTasks(List<Task> tasks)
        {
            // Appends to the caller's list, which must not be null. It descends into each nested
            // EmbeddedSubProcess but not into Group children, so its results differ from the
            // parameterless overload.
            foreach (GraphicalElement child in this.GraphicalElements)
            {
                if (child is Task)
                {
                    tasks.Add(child as Task);
                }
                if (child is EmbeddedSubProcess)
                {
                    ((EmbeddedSubProcess)child).GetTasks(tasks);
                }
            }
        }

        public void GetEvents(List<Event> events)
        {
            // Mirrors GetTasks(List): appends events from this level and from every nested
            // EmbeddedSubProcess, skipping Group contents.
            foreach (GraphicalElement child in this.GraphicalElements)
            {
                if (child is Event)
                {
                    events.Add(child as Event);
                }
                if (child is EmbeddedSubProcess)
                {
                    ((EmbeddedSubProcess)child).GetEvents(events);
                }
            }
        }

        public List<SubProcess> GetSubProcesses()
        {
            // Lists direct SubProcess children of any kind without descending.
            List<SubProcess> subProcesses = new List<SubProcess>();
            foreach (GraphicalElement child in this.GraphicalElements)
            {
                if (child is SubProcess)
                {
                    subProcesses.Add((SubProcess)child);
                }
            }
            return subProcesses;
        }

        public void GetSubProcesses(List<SubProcess> subProcesses)
        {
            // Works in pre-order: each SubProcess child is appended before the contents of a
            // nested EmbeddedSubProcess. For A holding B holding C, the list gets B, then C.
            foreach (GraphicalElement child in this.GraphicalElements)
            {
                if (child is SubProcess)
                {
                    subProcesses.Add((SubProcess)child);
                }
                if (child is EmbeddedSubProcess)
                {
                    ((EmbeddedSubProcess)child).GetSubProcesses(subProcesses);
                }
            }
        }

        public void GetEmbeddedSubProcesses(List<EmbeddedSubProcess> subProcesses)
        {
            // Also works in pre-order and appends to the caller's list; sub-processes of other
            // SubProcess kinds are neither added nor searched.
            foreach (GraphicalElement child in this.GraphicalElements)
            {
                if (child is EmbeddedSubProcess)
                {
                    subProcesses.Add((EmbeddedSubProcess)child);
                    ((EmbeddedSubProcess)child).GetEmbeddedSubProcesses(subProcesses);
                }
            }
        }

        /// <summary>
        /// Gets the element.
        /// </summary>
        /// <param name="graphicalElements">The graphical elements.</param>
        /// <param name="elementId">The element id.</param>
        /// <param name="recursive">if set to <c>true</c> [recursive].</param>
        /// <returns></returns>
        public GraphicalElement GetElement(List<GraphicalElement> graphicalElements, Guid elementId, bool recursive)
        {
            // Works only on the list passed in and never reads this instance's fields. Each
            // element is tested by Id before its nested content is searched when recursive is
            // true, so a match higher up wins. Groups lists are not searched, and null means no
            // match.
            GraphicalElement element = null;
            GraphicalElement result = null;
            foreach (GraphicalElement graphicalElement in graphicalElements)
            {
                if (graphicalElement.Id.CompareTo(elementId) == 0)
                {
                    result = graphicalElement;
                    break;
                }

                if (recursive)
                {
                    if (graphicalElement is EmbeddedSubProcess)
                    {
                        element = GetElement(((EmbeddedSubProcess)graphicalElement).GraphicalElements, elementId,
                                             recursive);
                        if (element != null)
                        {
                            result = element;
                            break;
                        }
                    }
                }
            }

            return result;
        }
        #endregion
    }
}
