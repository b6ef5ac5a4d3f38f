/*
 * Picks the column script builder for a database provider and returns a new SqlServer or Oracle
 * ColumnScript on each call. It is registered as the singleton default for IAttribScriptFactory.
 */
using Prirenor.DA.Defs;
using Prirenor.Injection.Attributes;

namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.EntityTables.Factories
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class AttribScriptFactory : IAttribScriptFactory
    {
        public IAttribScript GetScript(EProviderType providerType)
        {
            switch (providerType)
            {
                case EProviderType.SqlServer:
                    return new SqlServer.ColumnScript();
                case EProviderType.Oracle:
                    return new Oracle.ColumnScript();
            }

            // Any other provider type gets null.
            return null;
        }
    }
}
