/*
 * Quotes and unquotes SQL Server identifiers. Null or blank names pass through unchanged, other
 * names are trimmed, and names already wrapped in brackets or double quotes are kept as they are.
 */
using System;
using PrireNor.EntityManager.Persistence;

namespace PrireNor.EntityManager.Entity.ExternalSourceProperties
{
    internal class SqlServerDBProperties : IExternalSourceProperties
    {
        public string QuoteDBName(string dbName)
        {
            if (string.IsNullOrWhiteSpace(dbName))
            {
                return dbName;
            }

            dbName = dbName.Trim();
            if (dbName.StartsWith("[", StringComparison.Ordinal) && dbName.EndsWith("]", StringComparison.Ordinal))
            {
                return dbName;
            }
            if (dbName.StartsWith("\"", StringComparison.Ordinal) && dbName.EndsWith("\"", StringComparison.Ordinal))
            {
                return dbName;
            }
            // Closing brackets inside the name are doubled so it stays one identifier: a]b becomes
            // [a]]b].
            return $"[{dbName.Replace("]","]]")}]";
        }

        public string UnquoteDBName(string dbName)
        {
            if (string.IsNullOrWhiteSpace(dbName))
            {
                return dbName;
            }

            dbName = dbName.Trim();
            if (dbName.StartsWith("[", StringComparison.Ordinal) && dbName.EndsWith("]", StringComparison.Ordinal))
            {
                // Reverses the doubling done by QuoteDBName, so [a]]b] unquotes to a]b;
                // double-quoted names only lose their outer quotes.
                return dbName.Substring(1, dbName.Length - 2).Replace("]]","]");
            }
            if (dbName.StartsWith("\"", StringComparison.Ordinal) && dbName.EndsWith("\"", StringComparison.Ordinal))
            {
                return dbName.Substring(1, dbName.Length - 2);
            }
            return dbName;
        }
    }
}
