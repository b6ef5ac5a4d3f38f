/*
 * Marker interface with no members, used as a constraint on application types.
 */
namespace Prirenor.Injection.Registration
{
    public interface IApplication
    {
    }
}
