/*
 * Describes a row of the Bacorrelationpropbinding metadata table that binds one
 * CorrelationProperty to a MessageTaskDef, which owns the row through the idMessageTaskDef column.
 * The row also carries a value of type PropertyBindingVOWrapper and an Entity reference whose
 * column is declared without CanBeNull = false.
 */
using System;
using PrireNor.PL.Entities.PrireNorObjects.Entities;
using PrireNor.PL.Entities.PrireNorObjects.Processes;
using PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.Collaboration.VOs.CorrelationkeyPropBinding;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes {
    [TableAttribute("Bacorrelationpropbinding", TableContentType.Metadata)]
    public abstract class CorrelationPropertyBinding {
        [TypeColumnAttribute("Id"), ColumnAttribute("idCorrelationPropBinding", CanBeNull = false)]
        public abstract int Id { get; set; }

        /// <summary>
        /// The property and the context entity are plain references marked with
        /// ReferenceRelationUsedAttribute, unlike MessageTaskDef, which is the composition owner.
        /// </summary>
        [ColumnAttribute("idCorrelationProperty", CanBeNull=false), 
         ReferenceRelationUsedAttribute(true),]
        public abstract CorrelationProperty CorrelationProperty { get; set; }

        [ColumnAttribute("idMessageTaskDef", CanBeNull = false),
        CompositionMultipleRelationOwnerAttribute(true)]
        public abstract MessageTaskDef MessageTaskDef { get; set; }

        /// <summary>
        /// Unlike the other properties, Value has only a getter, so callers cannot assign it
        /// through this type.
        /// </summary>
        [ColumnAttribute("value", CanBeNull=false)]
        public abstract PropertyBindingVOWrapper Value { get; }

        [ColumnAttribute("idContextEntity"),
        ReferenceRelationUsedAttribute(true)]
        public abstract Entity IdContextEntity { get; set; }

        [ColumnAttribute("guidCorrelationPropBinding", CanBeNull = false), 
        TypeColumnAttribute("Guid")]
        public abstract Guid GuidCorrelationPropBinding { get; set; }

        [ColumnAttribute("dplyCorrelationPropBinding", CanBeNull=false)]
        public abstract int DplyCorrelationPropBinding { get; set; }

    }
}
