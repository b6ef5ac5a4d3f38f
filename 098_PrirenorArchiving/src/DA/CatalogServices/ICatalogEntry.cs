/*
 * A read-only view of a catalog payload: its bytes, length and emptiness.
 */
namespace Prirenor.Archiving.DA.CatalogServices
{
    public interface ICatalogEntry
    {
        int Size { get; }

        byte[] Value { get; }

        bool IsNull();
    }
}
