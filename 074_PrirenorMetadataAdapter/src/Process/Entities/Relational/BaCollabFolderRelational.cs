/*
 * Holds one collab folder row; a null idParentFolder lets a folder stand at the top instead of
 * nesting under another folder.
 */
namespace Prirenor.Metadata.Adapter.Process.Entities.Relational
{
    internal class BaCollabFolderRelational
    {
        public int idCollabFolder { get; set; }
        public System.Guid guidCollabFolder { get; set; }
        public string folderName { get; set; }
        public int? idParentFolder { get; set; }
        public short dplyCollabFolder { get; set; }
    }
}
