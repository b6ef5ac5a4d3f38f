/*
 * Holds one validation result: the diagram it concerns, an optional embedded sub-process, a
 * severity, a text and the graphical elements involved. Each constructor sets all five fields.
 */
using System.Collections.Generic;

using PrireNor.PM.BusinessEntities.BPMN;

namespace PrireNor.PM.UI.Controls.Validation
{
    public struct Message
    {
        public BusinessProcessDiagram Diagram;
        public EmbeddedSubProcess SubProcess;
        public MessageType MessageType;
        public string Description;
        public List<GraphicalElement> Elements;

        public Message(BusinessProcessDiagram diagram, MessageType messageType, string description, List<GraphicalElement> elements)
        {
            Diagram = diagram;
            // The four-argument constructor leaves SubProcess null, so a null SubProcess means no
            // sub-process was given.
            SubProcess = null;
            MessageType = messageType;
            Description = description;
            // The list reference is stored, not copied, so copies of this struct share one
            // Elements list.
            Elements = elements;
        }

        public Message(BusinessProcessDiagram diagram, EmbeddedSubProcess subProcess, MessageType messageType, string description, List<GraphicalElement> elements)
        {
            Diagram = diagram;
            SubProcess = subProcess;
            MessageType = messageType;
            Description = description;
            Elements = elements;
        }
    }
}
