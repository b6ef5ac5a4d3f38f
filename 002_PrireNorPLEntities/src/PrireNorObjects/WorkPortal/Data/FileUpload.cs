using System;
using System.Collections.Generic;
using PrireNor.PL.Entities.PrireNorObjects.Entities;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.WorkPortal.Data
{
	/// <summary>
	/// This is the implementation of the entity FileUpload (BAFileUpload, ).
	/// </summary>
    
    [Table("BAFileUpload", TableContentType.Data)]
    public abstract class FileUpload
    {
        #region Calculated properties

        /// <summary>
        /// Gets or sets the idFileUpload of this entity.
        /// </summary>
        [Column("idFileUpload", CanBeNull = false)]
        [TypeColumn("Id")]
        public abstract int idFileUpload { get; set; }

        /// <summary>
        /// Gets or sets the fuIdParent of this entity.
        /// </summary>
        [Column("fuIdParent")]
        public abstract int? fuIdParent { get; set; }

        /// <summary>
        /// Gets or sets the idAttrib of this entity.
        /// </summary>
        [Column("idAttrib")]
        [ReferenceRelationUsed(true)]
        public abstract Entities.Attribute idAttrib { get; set; }

        /// <summary>
        /// Gets or sets the fuFileName of this entity.
        /// </summary>
        [Column("fuFileName")]
        public abstract string fuFileName { get; set; }

        /// <summary>
        /// Gets or sets the ecmFileId of this entity.
        /// </summary>
        [Column("ecmFileId")]
        public abstract string ecmFileId { get; set; }

        /// <summary>
        /// Gets or sets the idCheckoutWorkitem of this entity.
        /// </summary>
        [Column("idCheckoutWorkitem")]
        public abstract int? idCheckoutWorkitem { get; set; }

        /// <summary>
        /// Gets or sets the FileContentList of this entity.
        /// </summary>
        [CompositionMultipleRelationParts(true, "idFileUpload")]
        public abstract List<FileContent> FileContentList { get; set; }
		#endregion Calculated properties
	}
}
