/*
 * A module adds its registrations to the binder passed to Configure.
 */
namespace Prirenor.Injection.Registration
{
    public interface IModule
    {
        void Configure(IBinder binder);
    }
}
