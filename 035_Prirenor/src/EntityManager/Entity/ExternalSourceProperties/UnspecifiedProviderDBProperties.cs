/*
 * Handles names for providers that are neither SQL Server nor Oracle: both methods return their
 * input unchanged.
 */
using PrireNor.EntityManager.Persistence;

namespace PrireNor.EntityManager.Entity.ExternalSourceProperties
{
    internal class UnspecifiedProviderDBProperties : IExternalSourceProperties
    {
        public string QuoteDBName( string dbName ) {
            return dbName;
        }

        public string UnquoteDBName( string dbName ) {
            return dbName;
        }
    }
}
