/*
 * Exposes a read-write string Prefix for a field in an XML mapping.
 */
namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.Collaboration.VOs.XMLMapping
{
    public interface IMapField
    {
        string Prefix { get; set; }
    }
}
