using PrireNor.PM.BusinessEntities.BPMN20;
using System.Collections.Generic;

namespace PrireNor.PM.UI.Controls
{
    /// <summary>
    /// Describes one validation issue in a process diagram together with the graphical elements it
    /// concerns.
    /// </summary>
    public struct ValidationMessage
    {
        /// <summary>
        /// Diagram where elements are contained
        /// </summary>
        public PrireNor.PM.BusinessEntities.BPMN20.Collaboration Diagram;
        /// <summary>
        /// whether elements are contained by a sub-process
        /// if they are contained by a main Collaboration, that property is null
        /// </summary>
        public SubProcess SubProcess;
        /// <summary>
        /// Validation message type
        /// </summary>
        public ValidationMessageType MessageType;
        /// <summary>
        /// Validation message description
        /// </summary>
        public string Description;
        /// <summary>
        /// Graphic Elements where issues are located
        /// </summary>
        public List<GraphicalElementBase> Elements;

        /// <summary>
        /// This constructor is for issues in the main Collaboration, so SubProcess is set to null.
        /// </summary>
        public ValidationMessage( PrireNor.PM.BusinessEntities.BPMN20.Collaboration diagram,ValidationMessageType messageType, string description, List<GraphicalElementBase> elements)
	    {
            Diagram = diagram;
            SubProcess = null;
            MessageType = messageType;
            Description = description;
            // The list is stored as given, so callers and this message share the same list
            // instance.
            Elements = elements;
	    }

        /// <summary>
        /// This constructor is for issues inside a sub-process, so subProcess should be the
        /// sub-process that contains the elements.
        /// </summary>
        public ValidationMessage( PrireNor.PM.BusinessEntities.BPMN20.Collaboration diagram, SubProcess subProcess, ValidationMessageType messageType, string description, List<GraphicalElementBase> elements)
	    {
            Diagram = diagram;
            SubProcess = subProcess;
            MessageType = messageType;
            Description = description;
            Elements = elements;
	    }
    }
}
