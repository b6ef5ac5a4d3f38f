/*
 * Exposes a read-write string Id for a customized result column dependency item.
 */
namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.CCustomizedResultColumnDep.VOs
{
    public interface ICustomizedResultColumnDepItem
    {
        string Id { get; set; }
    }
}
