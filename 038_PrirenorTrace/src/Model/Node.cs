/*
 * Tree node with display name, key and level; ShouldSerializeNodes lets serializers omit empty
 * child lists.
 */
using System.Collections.Generic;

namespace Prirenor.Trace.Model
{
    public class Node
    {
        public string DisplayName { get; set; }
        public string DataKeyString { get; set; }
        public string Level { get; set; }

        public bool ShouldSerializeNodes()
        {
            return (Nodes != null && Nodes.Count > 0);
        }

        public List<Node> Nodes { get; set; } = new List<Node>();
    }
}
