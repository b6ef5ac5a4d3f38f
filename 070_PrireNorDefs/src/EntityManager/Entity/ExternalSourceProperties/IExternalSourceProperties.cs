/*
 * Declares paired operations that quote and unquote database names.
 */
namespace PrireNor.Defs.EntityManager.Entity.ExternalSourceProperties {
    public interface IExternalSourceProperties {
        string QuoteDBName(string dbName);
        string UnquoteDBName(string dbName);
    }
}
