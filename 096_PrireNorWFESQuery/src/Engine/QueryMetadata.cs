/*
 * QueryParser output: the join tree from the root entity, the aliased tables and their joins.
 */
using System.Collections.Generic;

namespace PrireNor.WFES.Query.Engine
{
    /// <summary>
    /// Contains query metadata
    /// </summary>
    internal class QueryMetadata
    {
        /// <summary>
        /// Root of the join tree; each node's relations lead to the tables joined from it.
        /// </summary>
        public TableNode TreeNode;
        public List<TableMetadata> Tables;
        public List<TableRelation> Relations;
    }
}
