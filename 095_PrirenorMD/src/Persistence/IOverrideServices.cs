/*
 * Exposes a single read-only IsActive flag for override handling.
 */
namespace Prirenor.MD.Persistence
{
    public interface IOverrideServices
    {
        bool IsActive { get; }
    }
}
