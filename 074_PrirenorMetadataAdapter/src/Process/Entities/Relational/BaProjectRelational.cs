/*
 * Holds one project row that stores three payloads as raw byte arrays next to its id, guid and
 * dply value, with no parsing or mapping logic.
 */
namespace Prirenor.Metadata.Adapter.Process.Entities.Relational
{
    public class BaProjectRelational
    {
        public int idProject { get; set; }
        public System.Guid guidProject { get; set; }
        public byte[] prjXmlExtAttDefinition { get; set; }
        public byte[] prjXmlProjectPreferences { get; set; }
        public byte[] prjHeaderFooterImagesZip { get; set; }
        public short dplyProject { get; set; }
    }
}
