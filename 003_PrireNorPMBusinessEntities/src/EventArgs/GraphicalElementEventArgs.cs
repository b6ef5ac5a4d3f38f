/*
 * Carries the data for a command on graphical elements. The command name and the diagram or
 * subprocess ids go to the base class. This class adds an element type descriptor, graphical
 * properties, the affected element, text replacement values, a list of elements to replace, and
 * optional ids such as a new container, split connector or related element. Every constructor
 * creates ElementsToReplace empty, and only the two longest overloads set ElementType and
 * GraphicalProperties. Dispose runs the base disposal first and then drops the references held
 * here.
 */
using System;
using System.Collections.Generic;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Common;

namespace PrireNor.PM.BusinessEntities.EventArgs {
    /// <summary>
    /// Arguments to launch events when perform actions with graphical elements
    /// </summary>
    [Serializable]
    public class GraphicalElementEventArgs : BaseElementEventArgs {

        /// <summary>
        /// ElementsToReplace has a private setter, so each constructor must create the list;
        /// callers can only add to it.
        /// </summary>
        public GraphicalElementEventArgs() {
            ElementsToReplace = new List<GraphicalElementBase>();
        }

        public GraphicalElementEventArgs(string commmandName)
            : base(commmandName) {
            ElementsToReplace = new List<GraphicalElementBase>();
        }

        public GraphicalElementEventArgs(string commmandName, Guid diagramId)
            : base(commmandName, diagramId) {
            ElementsToReplace = new List<GraphicalElementBase>();
        }

        public GraphicalElementEventArgs(string commmandName, Guid diagramId, Guid subProcessId)
            : base(commmandName, diagramId, subProcessId) {
            ElementsToReplace = new List<GraphicalElementBase>();
        }

        /// <summary>
        /// Chains to the base overload without a subprocess id; the next overload is the same with
        /// one.
        /// </summary>
        public GraphicalElementEventArgs(string commandName, Guid diagramId, ElementDescriptor elementType, GraphicalProperties graphicalProperties)
            : base(commandName, diagramId) {

            ElementType = elementType;
            GraphicalProperties = graphicalProperties;
            ElementsToReplace = new List<GraphicalElementBase>();
        }

        public GraphicalElementEventArgs(string commandName, Guid diagramId, Guid subProcessId, ElementDescriptor elementType, GraphicalProperties graphicalProperties)
            : base(commandName, diagramId, subProcessId) {

            ElementType = elementType;
            GraphicalProperties = graphicalProperties;
            ElementsToReplace = new List<GraphicalElementBase>();
        }

        public ElementDescriptor ElementType { get; set; }

        [Cloneable(CloneType.CopyReference)]
        public GraphicalElementBase GraphicalElement { get; set; }

        public GraphicalProperties GraphicalProperties { get; set; }

        [Cloneable(CloneType.CopyReference)]
        public Guid? NewContainerId { get; set; }

        public bool Recursive { get; set; }

        public string OldText { get; set; }
        public string NewText { get; set; }
        public ReplaceType ReplaceType { get; set; }

        [Cloneable(CloneType.CopyReference)]
        public Guid? ExtendedAttributeId { get; set; }

        [Cloneable(CloneType.CopyReference)]
        public List<GraphicalElementBase> ElementsToReplace { get; private set; }

        /// <summary>
        /// The image's path to the artifact
        /// </summary>
        public string ImageArtifactPath { get; set; }

        [Cloneable(CloneType.CopyReference)]
        public CustomArtifactType CustomArtifactType { get; set; }

        [Cloneable(CloneType.CopyReference)]
        public Guid? SplitConnectorId { get; set; }

        /// <summary>
        /// Gets or sets the ID of the related element
        /// </summary>
        [Cloneable(CloneType.CopyReference)]
        public Guid? RelatedElementId { get; set; }

        /// <summary>
        /// With disposing true, clears the element, properties, container, text, split connector
        /// and related ids; ElementType, ReplaceType, Recursive, ImageArtifactPath,
        /// CustomArtifactType and ExtendedAttributeId are left as they are.
        /// </summary>
        protected override void Dispose(bool disposing) {
            base.Dispose(disposing);
            if (disposing) {
                GraphicalElement = null;
                GraphicalProperties = null;
                NewContainerId = null;
                OldText = null;
                NewText = null;
                SplitConnectorId = null;
                RelatedElementId = null;

                // The list is emptied before the reference is dropped, so any other holder of the
                // same list also sees it empty; the null check keeps a repeated call from throwing
                // here.
                if (ElementsToReplace != null) {
                    ElementsToReplace.Clear();
                    ElementsToReplace = null;
                }
            }
        }
    }
}
