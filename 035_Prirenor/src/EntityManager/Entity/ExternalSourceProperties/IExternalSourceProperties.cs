/*
 * Defines quoting and unquoting of database names for an external source.
 */
namespace PrireNor.EntityManager.Entity.ExternalSourceProperties
{
    internal interface IExternalSourceProperties
    {
        string QuoteDBName(string dbName);
        string UnquoteDBName(string dbName);
    }
}
