/*
 * Describes, through abstract properties and mapping attributes, a row of the
 * Bacorrelationproperty metadata table that belongs to one CorrelationKey. Its idCorrelationKey
 * column points at the owner, and CorrelationKey names the same column for its
 * CorrelationPropertyList.
 */
using System;

using PrireNor.PL.Entities.PrireNorObjects.Processes;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes {
    [TableAttribute("Bacorrelationproperty", TableContentType.Metadata)]
    public abstract class CorrelationProperty {
        [TypeColumnAttribute("Id"), ColumnAttribute("idCorrelationProperty", CanBeNull = false)]
        public abstract int Id { get; set; }

        /// <summary>
        /// Marks this side as the owner end of that composition, so the property holds the key
        /// object rather than a raw id.
        /// </summary>
        [ColumnAttribute("idCorrelationKey", CanBeNull = false), CompositionMultipleRelationOwnerAttribute(true)]
        public abstract CorrelationKey CorrelationKey { get; set; }

        [TypeColumnAttribute("Name"), ColumnAttribute("name", CanBeNull=false)]
        public abstract string Name { get; set; }

        [ColumnAttribute("type", CanBeNull=false)]
        public abstract int Type { get; set; }

        [ColumnAttribute("guidCorrelationProperty", CanBeNull = false), TypeColumnAttribute("Guid")]
        public abstract Guid GuidCorrelationProperty { get; set; }

        [ColumnAttribute("dplyCorrelationProperty", CanBeNull=false)]
        public abstract int DplyCorrelationProperty { get; set; }

    }
}
