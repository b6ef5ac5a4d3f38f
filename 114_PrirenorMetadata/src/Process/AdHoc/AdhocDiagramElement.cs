using System;
using System.Collections.Generic;

namespace Prirenor.Metadata.Process.AdHoc
{
    /// <summary>
    /// An element (task, event or gateway) of a live process diagram, with its links to the other elements.
    /// </summary>
    public class AdhocDiagramElement
    {
        public Guid Id { get; set; }

        public AdhocTaskType Type { get; set; }

        public string DisplayName { get; set; }

        public int? Duration { get; set; }

        public int? DurationInMinutes { get; set; }

        public List<Guid> Successors { get; set; }

        public List<Guid> Predecessors { get; set; }

        public List<AdhocDiagramRule> Rules { get; set; }

        public List<AdhocDiagramConnector> Connectors { get; set; }
    }
}

namespace Prirenor.Metadata.Process.AdHoc
{
    /// <summary>
    /// A rule on an outgoing link of a diagram element; the expression "else" marks the default way out.
    /// </summary>
    public class AdhocDiagramRule
    {
        public System.Guid Target { get; set; }

        public string Expression { get; set; }
    }

    /// <summary>
    /// A named connector from a diagram element to one of its successors.
    /// </summary>
    public class AdhocDiagramConnector
    {
        public System.Guid Successor { get; set; }

        public string DisplayName { get; set; }
    }
}
