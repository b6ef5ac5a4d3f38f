/*
 * Tells how a query parameter maps onto result columns. ColumnRelation points at one column.
 * BusinessKeyRelation holds an entity's whole key column list plus its entity id.
 * BusinessKeyVOColumnRelation keeps the single-column shape but overrides Type to report
 * BusinessKeyColumn.
 */
using System.Collections.Generic;

namespace PrireNor.WFES.Query.Engine
{
    internal class ColumnRelation : IOutputRelation
    {
        public ColumnMetadata Column;

        public virtual EOutputRelationType Type
        {
            get
            {
                return EOutputRelationType.Column;
            }
        }
    }

    internal class BusinessKeyRelation : IOutputRelation
    {
        public List<ColumnMetadata> BusinessKey;

        public int IdEntity { get; internal set; }

        public EOutputRelationType Type
        {
            get
            {
                return EOutputRelationType.BusinessKey;
            }
        }
    }

    internal class BusinessKeyVOColumnRelation : ColumnRelation, IOutputRelation
    {
        public override EOutputRelationType Type
        {
            get
            {
                return EOutputRelationType.BusinessKeyColumn;
            }
        }
    }
}
