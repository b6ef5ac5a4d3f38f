/*
 * Declares one read-write string Value for an ECM metadata item.
 */
namespace PrireNor.PL.Entities.PrireNorObjects.ECM.Lobs.ECMMetadataDep.VOs
{
    public interface IECMMetadataItem
    {
        string Value { get; set; }
    }
}
