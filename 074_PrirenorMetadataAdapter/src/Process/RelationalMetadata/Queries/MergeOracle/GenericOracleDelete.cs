/*
 * Builds Oracle PL/SQL delete scripts as plain strings, each keyed on a guid column. The two forms
 * that take dependent tables wrap an anonymous block in EXECUTE IMMEDIATE, so literals inside it
 * carry doubled quotes. They also suffix their variable names with the first eight characters of
 * the guid.
 */
using Prirenor.Injection.Attributes;
using System;
using System.Collections.Generic;
using System.Text;

namespace Prirenor.Metadata.Adapter.Process.RelationalMetadata.Queries.MergeOracle
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class GenericOracleDelete : IGenericOracleDelete
    {
        /// <summary>
        /// Deletes the rows of tableName whose guidName column equals the guid, written in its
        /// default hyphenated form inside quotes.
        /// </summary>
        public string GetDeleteScript(string tableName, string guidName, Guid guid)
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append("BEGIN ");
            stringBuilder.AppendFormat("DELETE FROM {0} WHERE {1} = '{2}'; ", tableName, guidName, guid);
            stringBuilder.Append("END;");
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Reads fieldName from the principal row that matches the guid, then deletes the rows in
        /// each dependent table whose fieldName equals that value; the principal row itself stays
        /// in place. An empty dependent list yields a block that only runs the lookup.
        /// </summary>
        public string GetDeleteScript(string principalTableName, List<string> dependentTablesName, string fieldName, string guidName, Guid guid)
        {
            StringBuilder stringBuilder = new StringBuilder();
            // The default guid string starts with eight hex digits, so a guid beginning 3f2a9c1e
            // with fieldName idTask yields the variable idTask_3f2a9c1e.
            string text = guid.ToString().Substring(0, 8);
            string arg = $"{fieldName}_{text}";
            string arg2 = $"{guidName}_{text}";
            stringBuilder.Append("EXECUTE IMMEDIATE ' ");
            stringBuilder.Append("DECLARE ");
            stringBuilder.AppendFormat("{0} NUMBER(10);", arg);
            stringBuilder.AppendFormat("{0} CHAR(36 CHAR) := ''{1}'';", arg2, guid);
            stringBuilder.Append("BEGIN ");
            // SELECT INTO raises NO_DATA_FOUND when no principal row matches and TOO_MANY_ROWS
            // when several do.
            stringBuilder.AppendFormat("SELECT {0} INTO {1} FROM {2} WHERE {3} = {4};", fieldName, arg, principalTableName, guidName, arg2);
            foreach (string item in dependentTablesName)
            {
                stringBuilder.AppendFormat("DELETE FROM {0} ", item);
                stringBuilder.AppendFormat("WHERE {0} = {1};", fieldName, arg);
            }
            stringBuilder.Append("END;");
            stringBuilder.Append("'; ");
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Deletes the principal rows that match the guid and gathers their fieldName values
        /// through RETURNING BULK COLLECT, then runs one FORALL delete per dependent table over
        /// that collection.
        /// </summary>
        public string GetDeleteWithDependencesScript(string principalTableName, List<string> dependentTablesName, string fieldName, string guidName, Guid guid)
        {
            StringBuilder stringBuilder = new StringBuilder();
            string text = guid.ToString().Substring(0, 8);
            string arg = $"DeletedElement_{text}";
            stringBuilder.Append("EXECUTE IMMEDIATE ' ");
            stringBuilder.Append("DECLARE ");
            stringBuilder.Append("TYPE NumList IS TABLE OF NUMBER(10);");
            stringBuilder.AppendFormat("{0} NumList;", arg);
            stringBuilder.Append("BEGIN ");
            stringBuilder.AppendFormat("DELETE FROM {0} ", principalTableName);
            stringBuilder.AppendFormat("WHERE {0} = ''{1}'' ", guidName, guid);
            stringBuilder.AppendFormat("RETURNING {0} BULK COLLECT INTO {1};", fieldName, arg);
            foreach (string item in dependentTablesName)
            {
                stringBuilder.AppendFormat("FORALL i IN {0}.FIRST..{0}.LAST ", arg);
                stringBuilder.AppendFormat("DELETE FROM {0} WHERE {1} = {2}(i);", item, fieldName, arg);
            }
            stringBuilder.Append("END;");
            stringBuilder.Append("'; ");
            return stringBuilder.ToString();
        }
    }
}
