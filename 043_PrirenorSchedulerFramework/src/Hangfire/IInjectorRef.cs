using Prirenor.Injection;
using Prirenor.Injection.Factories;

namespace Prirenor.Scheduler.Framework.Hangfire
{
    /// <summary>
    /// Interface to facade to dependency injector and controllers activator.
    /// </summary>
    /// <seealso cref="Prirenor.Injection.Factories.IFactory{Prirenor.Scheduler.Framework.Hangfire.FakeEnum, Prirenor.Scheduler.Framework.Hangfire.IJobActivator}" />
    public interface IInjectorRef : IFactory<FakeEnum, IJobActivator>
    {
        /// <summary>
        /// Gets the dependency injector.
        /// </summary>		
        IDependencyInjector Injector { get; }
    }
}
