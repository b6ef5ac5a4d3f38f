/*
 * Holds one row tied to a workflow id and a required elementId guid, with an optional extAttId.
 * The value is kept as presActionValue text or presActionFile bytes, alongside two byte-sized type
 * fields.
 */
namespace Prirenor.Metadata.Adapter.Process.Entities.Relational
{
    internal class BaPresActionRelational
    {
        public int idPresAction { get; set; }
        public int idWorkflow { get; set; }
        public System.Guid elementId { get; set; }
        public System.Guid? extAttId { get; set; }
        public byte presActionType { get; set; }
        public string presActionValue { get; set; }
        public byte presActionValueType { get; set; }
        public byte[] presActionFile { get; set; }
        public System.Guid guidBAPresAction { get; set; }
        public short dplyBAPresAction { get; set; }
    }
}
