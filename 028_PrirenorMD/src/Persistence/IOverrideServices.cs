/*
 * Reports through IsActive whether override services are in effect.
 */
namespace Prirenor.MD.Persistence
{
    public interface IOverrideServices
    {
        bool IsActive { get; }
    }
}
