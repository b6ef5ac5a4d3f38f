/*
 * Builds T-SQL delete scripts as strings, keyed on a guid column: a single-table delete, a delete
 * of principal rows followed by their dependents, and a delete of dependents only. The forms with
 * dependents suffix their variable names with the first eight characters of the guid.
 */
using Prirenor.Injection.Attributes;
using System;
using System.Collections.Generic;
using System.Text;

namespace Prirenor.Metadata.Adapter.Process.RelationalMetadata.Queries.MergeSql
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class GenericSqlDelete : IGenericSqlDelete
    {
        public string GetDeleteScript(string tableName, string guidName, Guid guid)
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append("BEGIN ");
            stringBuilder.AppendFormat("DELETE FROM {0} WHERE {1} = '{2}' ", tableName, guidName, guid);
            stringBuilder.Append("END ");
            return stringBuilder.ToString();
        }

        /// <summary>
        /// OUTPUT copies fieldName from each deleted principal row into the table variable. Each
        /// dependent table is then cleared by an inner join on it, so the dependents of every
        /// matching principal row are removed, and none are removed when nothing matched.
        /// </summary>
        public string GetDeleteWithDependencesScript(string principalTableName, List<string> dependentTablesName, string fieldName, string guidName, Guid guid)
        {
            StringBuilder stringBuilder = new StringBuilder();
            string text = guid.ToString().Substring(0, 8);
            string text2 = $"DeletedElement_{text}";
            stringBuilder.Append("BEGIN ");
            stringBuilder.AppendFormat("DECLARE @{0} TABLE(id INT) ", text2);
            stringBuilder.AppendFormat("DELETE {0} ", principalTableName);
            stringBuilder.AppendFormat("OUTPUT deleted.{0} into @{1} ", fieldName, text2);
            stringBuilder.AppendFormat("FROM {0} ", principalTableName);
            stringBuilder.AppendFormat("WHERE {0} = '{1}' ", guidName, guid);
            foreach (string item in dependentTablesName)
            {
                stringBuilder.AppendFormat("DELETE {0} ", item);
                stringBuilder.AppendFormat("FROM {0} dtn Inner JOin @{1} de on dtn.{2} = de.id ", item, text2, fieldName);
            }
            stringBuilder.Append("END ");
            return stringBuilder.ToString();
        }

        /// <summary>
        /// The scalar subquery leaves the variable NULL when no principal row matches, and under
        /// default ANSI_NULLS the dependent deletes then match nothing. More than one match raises
        /// an error. The principal row is not deleted.
        /// </summary>
        public string GetDeleteScript(string principalTableName, List<string> dependentTablesName, string fieldName, string guidName, Guid guid)
        {
            StringBuilder stringBuilder = new StringBuilder();
            string text = guid.ToString().Substring(0, 8);
            string text2 = $"{fieldName}_{text}";
            string text3 = $"{guidName}_{text}";
            stringBuilder.Append("BEGIN ");
            stringBuilder.AppendFormat("DECLARE @{0} INT ", text2);
            stringBuilder.AppendFormat("DECLARE @{0} UNIQUEIDENTIFIER = '{1}' ", text3, guid);
            stringBuilder.AppendFormat("SET @{0} = (SELECT {1} FROM {2} WHERE {3} = @{4}) ", text2, fieldName, principalTableName, guidName, text3);
            foreach (string item in dependentTablesName)
            {
                stringBuilder.AppendFormat("DELETE {0} ", item);
                stringBuilder.AppendFormat("WHERE {0} = @{1} ", fieldName, text2);
            }
            stringBuilder.Append("END ");
            return stringBuilder.ToString();
        }
    }
}
