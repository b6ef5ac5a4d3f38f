using System.Collections.Generic;
using Prirenor.UtilCommon.JSON;

namespace PrireNor.Analysis.ClientFacade.PublicServices
{
    /// <summary>
    /// Item from a entity path tree
    /// </summary>
    public class EntityPathNode
    {
        /// <summary>
        /// Node constructor
        /// </summary>
        /// <param name="idNode"></param>
        /// <param name="nodeType"></param>
        public EntityPathNode(int idNode, string nodeType, string path, string displayPath, string title)
        {
            this.IdNode = idNode;
            this.NodeType = nodeType;
            this.NodePath = path;
            this.NodeDisplayPath = displayPath;
            this.NodeTitle = title;
            this.Children = new List<EntityPathNode>();
        }

        /// <summary>
        /// Identifier id
        /// </summary>
        public int IdNode { get; set; }
        
        /// <summary>
        /// Node type
        /// </summary>
        public string NodeType { get; set; }

        /// <summary>
        /// Node path with display names
        /// </summary>
        public string NodeDisplayPath { get; set; }

        /// <summary>
        /// Node path with technical names
        /// </summary>
        public string NodePath { get; set; }

        /// <summary>
        /// Node title
        /// </summary>
        public string NodeTitle { get; set; }
        
        /// <summary>
        /// Node children
        /// </summary>
        public List<EntityPathNode> Children { get; set; }

        public JSONObject GetJson()
        {
            var result = new JSONObject();

            // Id
            var domId = $"node_{this.NodeType}_{this.IdNode}";

            // Title
            result.put("data", new JSONObject());
            result.getJSONObject("data").put("title", this.NodeTitle);
            result.put("attr", new JSONObject());
            result.getJSONObject("attr").put("id", domId);
            result.getJSONObject("attr").put("rel", this.NodeType);

            // Properties
            result.put("metadata", new JSONObject());
            result.getJSONObject("metadata").put("idNode", this.IdNode);
            result.getJSONObject("metadata").put("pathNodeType", this.NodeType);
            result.getJSONObject("metadata").put("nodePath", this.NodePath);
            result.getJSONObject("metadata").put("nodeDisplayPath", this.NodeDisplayPath);

            // Non-leaf nodes are marked "closed" so the tree can load their children on demand.
            // Children are written even when the list is empty.
            if (this.NodeType != "boolean_attribute")
            {
                // Childen (recursive calls)
                result.put("state", "closed");
                var childs = new JSONArray();
                foreach (var child in this.Children)
                {
                    childs.put(child.GetJson());
                }

                result.put("children", childs);
            }

            return result;
        }
    }
}
