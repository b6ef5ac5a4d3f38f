/*
 * Holds one table's metadata together with its relation nodes and filter nodes.
 */
using System.Collections.Generic;
namespace PrireNor.WFES.Query.Engine
{
    internal class TableNode
    {
        public TableMetadata Table;
        public List<RelationNode> Relations;
        public List<FilterNode> Filters;
    }
}
