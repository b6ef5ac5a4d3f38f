/*
 * Holds one collab process row as plain properties: its x and y position, its collapsed flag, and
 * the ids of a diagram and a workflow.
 */
namespace Prirenor.Metadata.Adapter.Process.Entities.Relational
{
    internal class BaCollabProcessRelational
    {
        public int idCollabProcess { get; set; }
        public System.Guid guidCollabProcess { get; set; }
        public int xPosition { get; set; }
        public int yPosition { get; set; }
        public bool isCollapsed { get; set; }
        public int idCollabDiagram { get; set; }
        public int idCollabWorkflow { get; set; }
        public short dplyCollabProcess { get; set; }
    }
}
