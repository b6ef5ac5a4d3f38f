/*
 * Holds a process's type and status plus six child lists: graphical elements, assignments,
 * performer names, properties, input sets and output sets. The constructor creates all six lists
 * empty, and their private setters mean the list objects themselves are never replaced, only
 * refilled. GetGraphicalElement finds an element by Guid, and a string overload parses the id
 * first. CopyFrom lets the base class copy its state, then replaces each list's contents with
 * clones of the source's items; performer strings are added as they are. Clone pairs a new Process
 * with CopyFrom.
 */
using System;
using System.Collections.Generic;
using PrireNor.PM.BusinessEntities.Common;

namespace PrireNor.PM.BusinessEntities.BPMN {
    #region Class

    /// <summary>
    /// Implements a Process
    /// </summary>
    [Serializable]
    public class Process : SupportingElement, IGraphicalElementContainer<GraphicalElement> {
        #region Constructor

        /// <summary>
        /// Every list must exist here because CopyFrom and GetGraphicalElement call Clear, Add and
        /// foreach on them without null checks.
        /// </summary>
        public Process() {
            Assignments = new List<Assignment>();
            GraphicalElements = new List<GraphicalElement>();
            InputSets = new List<InputSet>();
            OutputSets = new List<OutputSet>();
            Performers = new List<string>();
            Properties = new List<Property>();
        }

        #endregion

        #region Members

        /// <summary>The type of a process</summary>
        public ProcessType ProcessType { get; set; }

        /// <summary>The status of a process</summary>
        public Status Status { get; set; }

        /// <summary>List of Graphical elements</summary>
        public List<GraphicalElement> GraphicalElements { get; private set; }

        /// <summary>List of Assignments</summary>
        public List<Assignment> Assignments { get; private set; }

        /// <summary>List of performers assigned to process</summary>
        public List<string> Performers { get; private set; }

        /// <summary>List of Properties</summary>
        public List<Property> Properties { get; private set; }

        /// <summary>List of input sets</summary>
        public List<InputSet> InputSets { get; private set; }

        /// <summary>List of output sets</summary>
        public List<OutputSet> OutputSets { get; private set; }

        public virtual bool AdHoc {
            get { return false; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// The Guid(string) constructor throws ArgumentNullException for null and FormatException
        /// for a malformed id, before any search runs.
        /// </summary>
        public GraphicalElement GetGraphicalElement(string id) {
            return GetGraphicalElement(new Guid(id));
        }

        /// <summary>
        /// Linear scan that returns the first element whose Id equals id, or null when none matches
        /// or the list is empty; with duplicate ids only the earliest one in list order is found.
        /// </summary>
        public GraphicalElement GetGraphicalElement(Guid id) {
            GraphicalElement graphicalElement = null;
            foreach (GraphicalElement element in GraphicalElements) {
                if (element.Id.CompareTo(id) == 0) {
                    graphicalElement = element;
                    break;
                }
            }
            return graphicalElement;
        }

        #endregion

        #region ICopiable implementation

        /// <summary>
        /// A source that is not a Process still goes through the base copy but leaves ProcessType,
        /// Status and the lists unchanged.
        /// </summary>
        public override void CopyFrom(object obj) {
            base.CopyFrom(obj);
            Process source = obj as Process;
            if (source != null) {
                ProcessType = source.ProcessType;
                Status = source.Status;
                // Each list is cleared first so that copying onto an existing process replaces its
                // items instead of appending; cloned items are cast back, so a Clone that returns
                // another type throws InvalidCastException.
                GraphicalElements.Clear();
                foreach (var graphicalElement in source.GraphicalElements) {
                    GraphicalElements.Add((GraphicalElement) graphicalElement.Clone());
                }
                Assignments.Clear();
                foreach (var assignment in source.Assignments) {
                    Assignments.Add((Assignment) assignment.Clone());
                }
                Performers.Clear();
                foreach (string performer in source.Performers) {
                    Performers.Add(performer);
                }
                Properties.Clear();
                foreach (var property in source.Properties) {
                    Properties.Add((Property) property.Clone());
                }
                InputSets.Clear();
                foreach (var inputSet in source.InputSets) {
                    InputSets.Add((InputSet) inputSet.Clone());
                }
                OutputSets.Clear();
                foreach (var outputSet in source.OutputSets) {
                    OutputSets.Add((OutputSet) outputSet.Clone());
                }
            }
        }

        /// <summary>
        /// Always builds a plain Process; AdHocProcess overrides Clone so that its copies keep
        /// their type.
        /// </summary>
        public override object Clone() {
            Process process = new Process();
            process.CopyFrom(this);
            return process;
        }

        #endregion
    }

    #endregion
}
