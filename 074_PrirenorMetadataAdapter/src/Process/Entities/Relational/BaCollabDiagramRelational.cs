/*
 * Holds one collab diagram row. idContainingFolder is nullable, so a diagram need not sit in a
 * folder, and messageAttribs is kept as raw bytes.
 */
namespace Prirenor.Metadata.Adapter.Process.Entities.Relational
{
    internal class BaCollabDiagramRelational
    {
        public int idCollabDiagram { get; set; }
        public System.Guid guidCollabDiagram { get; set; }
        public string diagramName { get; set; }
        public byte[] messageAttribs { get; set; }
        public int? idContainingFolder { get; set; }
        public short dplyCollabDiagram { get; set; }
    }
}
