/*
 * Holds one scope definition row as plain properties: its id, name, guid and a short dply value.
 */
namespace Prirenor.Metadata.Adapter.Process.Entities.Relational
{
    internal class BaScopeDefRelational
    {
        public int IdScopeDef { get; set; }
        public string SdScopeDefName { get; set; }
        public System.Guid GuidScopeDef { get; set; }
        public short DplyScopeDef { get; set; }
    }
}
