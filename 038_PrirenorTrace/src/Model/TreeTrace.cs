/*
 * Root of a node tree; Json.NET writes its node list under the name Tracing.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Prirenor.Trace.Model
{
    public class TreeTrace
    {
        [JsonProperty(PropertyName = "Tracing")]
        public List<Node> Nodes { get; set; }

        public TreeTrace()
        {
            Nodes = new List<Node>();
        }
    }
}
