/*
 * Picks the catalog client provider implementation from two configuration flags.
 */
using Prirenor.Cloud.Catalog.Client.Provider;
using System;

namespace Prirenor.Cloud.Catalog.Client.Interfaces
{
    public class CatalogClientProviderFactory
    {
        public static ICatalogClientProvider BuildCatalogClientProvider(CatalogClientConfiguration configuration, Action<ExecuteChangesetStateType, string, Exception> raiseExecuteChangesetStateChanged)
        {
            // The server provider is chosen only when the client is on premises and not using a
            // local database. Every other combination gets the local provider.
            if (!configuration.UseLocalDataBase && configuration.IsOnPremises)
            {
                return new CatalogClientServerProvider(configuration, raiseExecuteChangesetStateChanged);
            }

            return new CatalogClientLocalProvider(configuration, raiseExecuteChangesetStateChanged);
        }
    }
}
