/*
 * Dependency-injection module that first registers the given configuration object as an instance.
 * It then asks the binder to register default interface implementations, passing this assembly and
 * the module's own namespace.
 */
namespace Prirenor.MD.PersistenceServices
{
    using System.Reflection;
    using DA;
    using Injection;
    using Injection.Registration;

    public class PersistenceServiceModule : IModule
    {
        private readonly CConfiguration _configuration;

        public PersistenceServiceModule(CConfiguration configuration)
        {
            _configuration = configuration;
        }

        public void Configure(IBinder binder)
        {
            binder.RegisterInstance(_configuration);
            binder.RegisterDefaultInterfaceImplementations(Assembly.GetAssembly(typeof(PersistenceServiceModule)), new[] { typeof(PersistenceServiceModule).Namespace });
        }
    }
}
