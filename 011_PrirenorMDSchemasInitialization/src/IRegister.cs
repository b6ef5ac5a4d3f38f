/*
 * Contract for a register: its object kind, its Schema and its version.
 */
using Prirenor.Catalog;
using Prirenor.Catalog.Tags.Entities;

namespace Prirenor.MD.Schemas.Initialization
{
    public interface IRegister
    {
        Objects Type { get; }
        Schema Definition { get; }
        int Version { get; }
    }
}
