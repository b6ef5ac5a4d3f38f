using System;
using System.Collections.Generic;
using PrireNor.PL.Entities.PrireNorObjects.Organizations.Data;
using PrireNor.PL.PersistenceEngine.Attributes;
using Attribute = PrireNor.PL.PersistenceEngine.Attributes.ColumnAttribute;

namespace PrireNor.PL.Entities.PrireNorObjects.WorkPortal.Data
{
	/// <summary>
	/// This is the implementation of the entity Folder (BAWPFolder, ).
	/// </summary>
    [Table("BAWPFolder", TableContentType.Data)]
    public abstract class Folder
    {
        #region Calculated properties

        /// <summary>
        /// Gets or sets the idBAWPFolder of this entity.
        /// </summary>
        [Column("idBAWPFolder", CanBeNull = false)]
        [TypeColumn("Id")]
        public abstract int idBAWPFolder { get; set; }

        /// <summary>
        /// Gets or sets the idBAWPParentFolder of this entity.
        /// </summary>
        [Column("idBAWPParentFolder")]
        [ReferenceRelationUsed(true)]
        public abstract Folder idBAWPParentFolder { get; set; }

        /// <summary>
        /// Gets or sets the WPFolderName of this entity.
        /// </summary>
        [Attribute("WPFolderName")]
        public abstract string WPFolderName { get; set; }

        /// <summary>
        /// Gets or sets the idUser of this entity.
        /// </summary>
        [Column("idUser", CanBeNull = false)]
        [CompositionMultipleRelationOwner(true)]
        public abstract User idUser { get; set; }

        /// <summary>
        /// Gets or sets the FolderCaseList of this entity.
        /// </summary>
        [CompositionMultipleRelationParts(true, "idBAWPFolder")]
        public abstract List<FolderCase> FolderCaseList { get; set; }

        #endregion Calculated properties
	}
}
