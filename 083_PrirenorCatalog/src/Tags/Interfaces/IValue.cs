/*
 * Anything that exposes a read-only string Value.
 */
namespace Prirenor.Catalog.Tags.Interfaces
{

    public interface IValue
    {
        string Value { get; }
    }
}
