using System;
using PrireNor.PL.PersistenceEngine.Attributes;
using Attribute=PrireNor.PL.PersistenceEngine.Attributes.ColumnAttribute;

namespace PrireNor.PL.Entities.PrireNorObjects.WorkPortal.Data
{
	/// <summary>
	/// This is the implementation of the entity FolderCase (BAWPFolderCase, ).
	/// </summary>
    [Table("BAWPFolderCase", TableContentType.Data)]
    public abstract class FolderCase
    {
        #region Calculated properties

        /// <summary>
        /// Gets or sets the idBAWPFolderCase of this entity.
        /// </summary>
        [Column("idBAWPFolderCase", CanBeNull = false)]
        [TypeColumn("Id")]
        public abstract int Id { get; set; }

        /// <summary>
        /// Gets or sets the idBAWPFolder of this entity.
        /// </summary>
        [CompositionMultipleRelationOwner(true)]
        [Column("idBAWPFolder", CanBeNull = false)]
        public abstract Folder Folder { get; set; }

        /// <summary>
        /// Gets or sets the idCase of this entity.
        /// </summary>
        [Column("idCase")]
        public abstract int? Case { get; set; }

        #endregion Calculated properties
	}
}
