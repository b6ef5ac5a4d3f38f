/*
 * Hands the binder this assembly and this class's namespace so it can register the default
 * interface implementations found there.
 */
using Prirenor.Injection.Registration;

namespace Prirenor.Catalog.Server
{
    public class PrirenorCatalogServerModule : IModule
    {
        public void Configure(IBinder binder)
        {
            binder.RegisterDefaultInterfaceImplementations(typeof(PrirenorCatalogServerModule).Assembly, typeof(PrirenorCatalogServerModule).Namespace);
        }
    }
}
