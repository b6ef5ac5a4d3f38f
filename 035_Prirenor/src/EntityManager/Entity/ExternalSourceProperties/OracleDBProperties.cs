/*
 * Quotes and unquotes Oracle identifiers with double quotes. Null or blank names come back
 * unchanged, and other names are trimmed first, so Orders with surrounding spaces becomes Orders
 * in double quotes. A name that is already quoted is kept as is, and unquoting strips one
 * enclosing pair.
 */
using PrireNor.EntityManager.Persistence;
using System;

namespace PrireNor.EntityManager.Entity.ExternalSourceProperties
{
    internal class OracleDBProperties : IExternalSourceProperties
    {
        public string QuoteDBName(string dbName) {
            if ( string.IsNullOrWhiteSpace( dbName ) ) {
                return dbName;
            }
            dbName = dbName.Trim();
            if ( dbName.StartsWith("\"",StringComparison.Ordinal) && dbName.EndsWith("\"",StringComparison.Ordinal) ) {
                return dbName;
            }
            return $"\"{dbName}\"";
        }

        public string UnquoteDBName(string dbName) {
            if ( string.IsNullOrWhiteSpace( dbName ) ) {
                return dbName;
            }

            dbName = dbName.Trim();
            if ( dbName.StartsWith("\"") && dbName.EndsWith("\"") ) {
                return dbName.Substring(1, dbName.Length -2);
            }
            return dbName;
        }
    }
}
