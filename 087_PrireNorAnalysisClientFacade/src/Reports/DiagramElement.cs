using System.Collections.Generic;
using Newtonsoft.Json;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    /// <summary>
    /// A shape or edge of the BPMN plane of a process graphic: the flow element it draws (its guid),
    /// the shape's bounds on the diagram, or the edge's way points.
    /// </summary>
    internal class DiagramElement
    {
        [JsonProperty(PropertyName = "id")]
        public string Id => "DI_" + BpmnElement;

        [JsonProperty(PropertyName = "bpmnElement")]
        public string BpmnElement { get; set; }

        [JsonProperty(PropertyName = "bounds", NullValueHandling = NullValueHandling.Ignore)]
        public DiagramBounds Bounds { get; set; }

        [JsonProperty(PropertyName = "waypoints", NullValueHandling = NullValueHandling.Ignore)]
        public List<DiagramPoint> Waypoints { get; set; }
    }

    /// <summary>A point of the diagram.</summary>
    internal class DiagramPoint
    {
        [JsonProperty(PropertyName = "x")]
        public int X { get; set; }

        [JsonProperty(PropertyName = "y")]
        public int Y { get; set; }
    }

    /// <summary>A shape's place and size on the diagram.</summary>
    internal class DiagramBounds : DiagramPoint
    {
        [JsonProperty(PropertyName = "width")]
        public int Width { get; set; }

        [JsonProperty(PropertyName = "height")]
        public int Height { get; set; }
    }
}
