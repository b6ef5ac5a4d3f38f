/*
 * Pairs the key columns of a related entity (PKColumn) with the columns that carry their values
 * (FKColumn), so GetFKColumn can turn a key column name into the column holding its value.
 * FromRelatedAttribute pairs an attribute's quoted external source columns with the related
 * entity's business key items by position. LocalBkMapping pairs each business key item's column
 * with its local column. NoMapping returns a subclass that hands back the name it is given.
 */
using System;
using System.Collections.Generic;
using PrireNor.Defs;
using Prirenor.DA.Defs;

namespace PrireNor.EntityManager
{
    internal class EntityColumnMapping
    {
        private readonly List<EntityColumnMappingItem> _items;

        /// <summary>
        /// Leaves _items null, so Items is null on such instances; NoMappingColumnMapping uses this
        /// constructor and its override never reads Items.
        /// </summary>
        protected EntityColumnMapping()
        {
        }

        protected EntityColumnMapping(List<EntityColumnMappingItem> items)
        {
            _items = items;
        }

        public List<EntityColumnMappingItem> Items
        {
            get { return _items; }
        }

        /// <summary>
        /// Linear scan that ignores case, and the first matching item wins; for example "ID"
        /// matches an item whose PKColumn is "Id". Returns null when no item matches.
        /// </summary>
        public virtual string GetFKColumn(string pkColumn)
        {
            foreach (EntityColumnMappingItem item in Items)
                if (string.Equals(pkColumn, item.PKColumn, StringComparison.OrdinalIgnoreCase))
                    return item.FKColumn;
            return null;
        }

        internal static EntityColumnMapping NoMapping()
        {
            return new NoMappingColumnMapping();
        }

        public static EntityColumnMapping FromRelatedAttribute(CAttribute oAttrib)
        {
            var fkColumns = oAttrib.ExternalSourceAsQuotedColumnArray;
            var relBkMetadata = oAttrib.RelatedEntity.BusinessKeyMetadata;
            var items = new List<EntityColumnMappingItem>(fkColumns.Length);
            // Column j of the foreign key pairs with business key item j, and the loop runs to
            // relBkMetadata.Size, so fkColumns needs at least that many entries or the indexing
            // throws IndexOutOfRangeException.
            for (int j = 0; j < relBkMetadata.Size; j++)
            {
                BusinessKeyMetadataItem relBkItemMeta = relBkMetadata[j];
                var item = new EntityColumnMappingItem
                {
                    FKColumn = fkColumns[j],
                    PKColumn = relBkItemMeta.ColumnName,
                    Type = relBkItemMeta.ColumnType
                };
                items.Add(item);
            }
            return new EntityColumnMapping(items);
        }

        public static EntityColumnMapping LocalBkMapping(BusinessKeyMetadata businessKeyMetadata)
        {
            var items = new List<EntityColumnMappingItem>(businessKeyMetadata.Size);
            for (int j = 0; j < businessKeyMetadata.Size; j++)
            {
                BusinessKeyMetadataItem itemMeta = businessKeyMetadata[j];
                var item = new EntityColumnMappingItem
                {
                    FKColumn = itemMeta.LocalColumnName,
                    PKColumn = itemMeta.ColumnName,
                    Type = itemMeta.ColumnType
                };
                items.Add(item);
            }
            return new EntityColumnMapping(items);
        }


        #region Nested type: EntityColumnMappingItem

        internal class EntityColumnMappingItem
        {
            public string FKColumn;
            public string PKColumn;
            public EDataType Type;
        }

        #endregion

        #region Nested type: NoMappingColumnMapping

        /// <summary>
        /// Identity mapping: every key column maps to itself, and no items are stored.
        /// </summary>
        private class NoMappingColumnMapping : EntityColumnMapping
        {
            public override string GetFKColumn(string pkColumn)
            {
                return pkColumn;
            }
        }

        #endregion
    }
}
