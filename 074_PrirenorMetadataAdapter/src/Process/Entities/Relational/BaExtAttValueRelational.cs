/*
 * Holds one value row tied to a workflow id. elementId and extAttId are nullable guids, and the
 * value can be kept as text in extAttValue or as bytes in extAttFile.
 */
namespace Prirenor.Metadata.Adapter.Process.Entities.Relational
{
    public class BaExtAttValueRelational
    {
        public int idExtAttValue { get; set; }
        public int idWorkflow { get; set; }
        public System.Guid? elementId { get; set; }
        public System.Guid? extAttId { get; set; }
        public string extAttValue { get; set; }
        public byte[] extAttFile { get; set; }
        public System.Guid guidBAExtAttValue { get; set; }
        public short dplyBAExtAttValue { get; set; }
    }
}
