/*
 * Maps a row of the BACollabFolder metadata table to an abstract folder entity with an Id, a Guid,
 * a Name and a deployment state column.
 */
namespace PrireNor.PL.Entities.PrireNorObjects.Processes
{
    using System;
    using PrireNor.PL.PersistenceEngine.Attributes;

    [Table("BACollabFolder", TableContentType.Metadata)]
    public abstract class CollaborationFolder
    {
        [TypeColumn("Id")]
        [Column("idCollabFolder", CanBeNull = false)]
        public abstract int Id { get; set; }

        [Column("guidCollabFolder", CanBeNull = false)]
        [TypeColumn("Guid")]
        public abstract Guid Guid { get; set; }

        [TypeColumn("Name")]
        [Column("folderName", CanBeNull = false)]
        public abstract string Name { get; set; }

        /// <summary>
        /// Points to another folder of the same type, so folders form a tree. The column may be
        /// null, which leaves a folder with no parent.
        /// </summary>
        [ReferenceRelationUsed(true)]
        [Column("idParentFolder")]
        public abstract CollaborationFolder ParentFolder { get; set; }

        [Column("dplyCollabFolder", CanBeNull = false)]
        public abstract int DeploymentState { get; set; }
    }
}
