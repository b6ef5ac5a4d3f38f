/*
 * Maps a provider type to a newly created business key script builder for SqlServer or Oracle. It
 * is registered as the singleton default implementation of IBusinessKeyScriptFactory.
 */
using Prirenor.DA.Defs;
using Prirenor.Injection.Attributes;

namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.EntityTables.Factories
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class BusinessKeyScriptFactory : IBusinessKeyScriptFactory
    {
        public IBusinessKeyScript GetScript(EProviderType providerType)
        {
            switch (providerType)
            {
                case EProviderType.SqlServer:
                    return new SqlServer.BusinessKeyScript();
                case EProviderType.Oracle:
                    return new Oracle.BusinessKeyScript();
            }

            // Unlisted providers get null rather than an exception.
            return null;
        }
    }
}
