/*
 * Registers with the injection binder every class in this assembly's namespace that is marked as a
 * default interface implementation, and registers the shared CDatabaseFactory instance as
 * IDataServiceFactory.
 */
using System.Reflection;
using Prirenor.DA;
using Prirenor.Injection.Registration;

namespace Prirenor.Persistence
{
    public class VisionPersistenceModule : IModule
    {
        /// <summary>
        /// Configures the module
        /// </summary>
        /// <param name="binder">Configuration binder</param>
        public void Configure(IBinder binder)
        {
            binder.RegisterDefaultInterfaceImplementations(
                Assembly.GetAssembly(typeof(VisionPersistenceModule)),
                typeof(VisionPersistenceModule).Namespace);

            binder.RegisterInstance(typeof(IDataServiceFactory), CDatabaseFactory.getDatabaseFactory());
        }
    }
}
