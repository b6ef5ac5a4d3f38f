/*
 * Result of resolving one xpath: the tree node reached, the kind of its last item, and its
 * columns; Column gives the first column, or null when there are none.
 */
using System.Collections.Generic;

namespace PrireNor.WFES.Query.Engine
{
    internal class BranchMetadata
    {
        public TableNode Table;
        public EItemType ItemType;
        public List<ColumnMetadata> Columns;

        public ColumnMetadata Column
        {
            get
            {
                return Columns == null || Columns.Count <= 0 ? null : Columns[0];
            }
        }
    }
}
