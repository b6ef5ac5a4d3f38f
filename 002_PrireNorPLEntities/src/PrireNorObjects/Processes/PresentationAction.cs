/*
 * Maps a row of the BAPresAction table, tying an action to its workflow and an element Guid with
 * its type, value, value type, optional file, Guid and dply column.
 */
using System;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes
{
    /// <summary>
    /// Defines a presentation action of the workflow
    /// </summary>
    [Table("BAPresAction", TableContentType.Metadata)]
    public abstract class PresentationAction
    {
        #region Properties
        //ReSharper disable InconsistentNaming

        /// <summary>
        /// Gets or sets the id
        /// </summary>
        [Column("idPresAction", CanBeNull = false)]
        [TypeColumn("Id")]
        public abstract int Id { get; set; }

        /// <summary>
        /// Typed as the Workflow entity although it is stored in the idWorkflow column, and it
        /// carries CompositionMultipleRelationOwner(true).
        /// </summary>
        [Column("idWorkflow", CanBeNull = false)]
        [CompositionMultipleRelationOwner(true)]
        public abstract Workflow Workflow { get; set; }

        [Column("elementId", CanBeNull = false)]
        public abstract Guid ElementId { get; set; }

        /// <summary>
        /// Nullable, unlike ElementId, to match a column that may be null.
        /// </summary>
        [Column("extAttId")]
        public abstract Guid? ExtendedAttributeId { get; set; }

        [Column("presActionType", CanBeNull = false)]
        public abstract int Type { get; set; }

        [Column("presActionValue")]
        public abstract string Value { get; set; }

        [Column("presActionValueType", CanBeNull = false)]
        public abstract int ValueType { get; set; }

        /// <summary>
        /// A byte array column that may be null, since it has no CanBeNull = false.
        /// </summary>
        [Column("presActionFile")]
        public abstract byte[] File { get; set; }

        [Column("guidBAPresAction", CanBeNull = false)]
        [TypeColumn("Guid")]
        public abstract Guid Guid { get; set; }

        [Column("dplyBAPresAction", CanBeNull = false)]
        public abstract int dplyBAPresAction { get; set; }

        #endregion
        //ReSharper restore InconsistentNaming
    }
}
