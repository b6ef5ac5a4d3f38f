/*
 * Per-column record that QueryParser fills in when an xpath ends on an attribute or key column:
 * name, owning table, attribute type, sort settings, output position and size limit.
 */
using PrireNor.Defs.EntityManager.MD;
using PrireNor.EntityManager.MD;
using Prirenor.DA;
using Prirenor.DA.Defs;

namespace PrireNor.WFES.Query.Engine
{
    /// <summary>
    /// Contains metadata for outputs or filters
    /// </summary>
    internal class ColumnMetadata
    {
        public string ColumnName;
        public string ColumnAlias;
        public string XPath;
        public TableMetadata ParentTable;
        public IAttributeTypeMD ColumnType;
        public SortConfiguration Sorted;
        public int OutputOrder;
        public int MaxSize;
    }
}
