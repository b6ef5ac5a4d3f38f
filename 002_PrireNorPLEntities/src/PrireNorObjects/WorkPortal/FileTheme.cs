using System;
using PrireNor.PL.Entities.PrireNorObjects.WorkPortal.Constant;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.WorkPortal
{
	/// <summary>
	/// This is the implementation of the entity FileTheme (BAWPFileTheme, ).
	/// </summary>
    [Table("BAWPFileTheme", TableContentType.Metadata)]
    public abstract class FileTheme
    {
        #region Calculated properties

        /// <summary>
        /// Gets or sets the idFileTheme of this entity.
        /// </summary>
        [Column("idFileTheme", CanBeNull = false)]
        [TypeColumn("Id")]
        public abstract int idFileTheme { get; set; }

        /// <summary>
        /// Gets or sets the fileData of this entity.
        /// </summary>
        [Column("fileData")]
        public abstract byte[] fileData { get; set; }

        /// <summary>
        /// Gets or sets the idFilePath of this entity.
        /// </summary>
        [Column("idFilePath")]
        [ReferenceRelationUsed(true)]
        public abstract FilePath idFilePath { get; set; }

        /// <summary>
        /// Gets or sets the idTheme of this entity.
        /// </summary>
        [Column("idTheme")]
        [CompositionMultipleRelationOwner(true)]
        public abstract Theme idTheme { get; set; }

        /// <summary>
        /// Gets or sets the guidWPFileTheme of this entity.
        /// </summary>
        [Column("guidWPFileTheme", CanBeNull = false)]
        [TypeColumn("Guid")]
        public abstract Guid guidWPFileTheme { get; set; }

        /// <summary>
        /// Gets or sets the dplyWPFileTheme of this entity.
        /// </summary>
        [Column("dplyWPFileTheme", CanBeNull = false)]
        public abstract int dplyWPFileTheme { get; set; }
        #endregion Calculated properties
	}
}
