/*
 * Maps a row of the BACollabDiagram metadata table to an abstract entity. It holds identity
 * columns, a name, a required byte array and an optional link to the CollaborationFolder that
 * contains it.
 */
namespace PrireNor.PL.Entities.PrireNorObjects.Processes
{
    using System;
    using PrireNor.PL.PersistenceEngine.Attributes;

    [Table("BACollabDiagram", TableContentType.Metadata)]
    public abstract class CollaborationDiagram
    {
        [Column("idCollabDiagram", CanBeNull = false)]
        [TypeColumn("Id")]
        public abstract int Id { get; set; }

        [TypeColumn("Guid")]
        [Column("guidCollabDiagram", CanBeNull = false)]
        public abstract Guid Guid { get; set; }

        [TypeColumn("Name")]
        [Column("diagramName", CanBeNull = false)]
        public abstract string Name { get; set; }

        /// <summary>
        /// The class only stores these bytes and does not parse or check their contents.
        /// </summary>
        [Column("messageAttribs", CanBeNull = false)]
        public abstract byte[] MessageAttributes { get; set; }

        /// <summary>
        /// This column has no CanBeNull = false, so a diagram may exist outside any folder.
        /// </summary>
        [ReferenceRelationUsed(true)]
        [Column("idContainingFolder")]
        public abstract CollaborationFolder ContainingFolder { get; set; }

        [Column("dplyCollabDiagram", CanBeNull = false)]
        public abstract int DeploymentState { get; set; }
    }
}
