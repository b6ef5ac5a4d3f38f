/*
 * Maps a row of the BACollabProcess metadata table, placing one Workflow on one
 * CollaborationDiagram at an X, Y position with a collapsed flag. Both reference columns are
 * marked CanBeNull = false, so neither link may be left empty.
 */
namespace PrireNor.PL.Entities.PrireNorObjects.Processes
{
    using System;
    using PrireNor.PL.PersistenceEngine.Attributes;

    [Table("BACollabProcess", TableContentType.Metadata)]
    public abstract class CollaborationProcess
    {
        [Column("idCollabProcess", CanBeNull = false)]
        [TypeColumn("Id")]
        public abstract int Id { get; set; }

        [TypeColumn("Guid")]
        [Column("guidCollabProcess", CanBeNull = false)]
        public abstract Guid Guid { get; set; }

        /// <summary>
        /// Integer coordinates are stored in xPosition and yPosition, and the code sets no range on
        /// them.
        /// </summary>
        [Column("xPosition", CanBeNull = false)]
        public abstract int X { get; set; }

        [Column("yPosition", CanBeNull = false)]
        public abstract int Y { get; set; }

        [Column("isCollapsed", CanBeNull = false)]
        public abstract bool IsCollapsed { get; set; }

        [Column("idCollabDiagram", CanBeNull = false)]
        [ReferenceRelationUsed(true)]
        public abstract CollaborationDiagram Diagram { get; set; }

        [Column("idCollabWorkflow", CanBeNull = false)]
        [ReferenceRelationUsed(true)]
        public abstract Workflow Workflow { get; set; }

        [Column("dplyCollabProcess", CanBeNull = false)]
        public abstract int DeploymentState { get; set; }
    }
}
