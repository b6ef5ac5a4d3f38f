/*
 * Renders UPDATE and TRUNCATE statements as SQL text for SQL Server or Oracle from the Update,
 * Where and Column models. Each column becomes Name = value, with the value text produced by
 * CalculateScriptValue, joined by commas in SET and by AND in WHERE. Provider differences are
 * applied last by EnsureQueryToProviderType. Oracle batches are wrapped in an anonymous PL/SQL
 * block.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Prirenor.DA.Defs;
using PrireNor.Commons.DataBase.ScriptGenerator.Model;
using PrireNor.Commons.DataBase.Model.SchemaScriptGenerator;
using Newtonsoft.Json.Linq;

namespace PrireNor.Commons.DataBase.ScriptGenerator
{
    public static partial class GeneratorScript
    {
        public static string GenerateTruncateForTable(STable table)
        {
            return $"TRUNCATE TABLE {table.Name}";
        }

        public static string GenerateUpdate(EProviderType providerType, Update update)
        {
            string fieldsUpdate = GetFieldsUpdate(update.FieldsToUpdate);
            string and = GetAnd(update.Condition.AndConditions);

            // For table T with field A and condition Id, this yields UPDATE T SET A = a WHERE Id =
            // b, where a and b are the rendered values. Condition and its AndConditions must be
            // set, and an empty list leaves nothing after WHERE.
            string query = $"UPDATE {update.TableName} SET " + fieldsUpdate + " WHERE " + and;

            query = EnsureQueryToProviderType(providerType, query);

            return query;
        }



        public static string EnsureQueryToProviderType(EProviderType providerType, string input)
        {
            // The replacement runs over the whole statement, values included. {NULL}(x,0) becomes
            // NVL(x,0) for Oracle and ISNULL(x,0) otherwise, and for Oracle every dbo. is removed,
            // including any inside literals.
            if (providerType == EProviderType.Oracle)
            {
                input = input.Replace("dbo.", string.Empty);
                input = input.Replace("{NULL}", "NVL");
            }
            else
            {
                input = input.Replace("{NULL}", "ISNULL");
            }

            return input;
        }

        public static string GenerateUpdates(EProviderType providerType, List<Update> updates)
        {
            StringBuilder builder = new StringBuilder();

            if (providerType == EProviderType.SqlServer)
            {
                UpdateForSqlServer(updates, builder);
            }
            else
            {
                UpdateForOracle(updates, builder);
            }

            string query = builder.ToString();

            return EnsureQueryToProviderType(providerType, query);
        }

        private static void UpdateForOracle(List<Update> updates, StringBuilder builder)
        {
            string variableName = "str_Content";
            // JObject values are first assigned to this CLOB variable inside the block, and the
            // UPDATE then refers to the variable.
            builder.Append("DECLARE " + variableName + " CLOB;");
            builder.Append("\r\n");
            builder.Append("BEGIN ");

            foreach (Update update in updates)
            {
                foreach (Column column in update.FieldsToUpdate)
                {
                    if (column.Value is JObject)
                    {
                        string convertFunction = column.ConvertFunction;
                        // ConvertFunction is cleared while the raw value is rendered into the
                        // assignment and restored afterwards, so the conversion applies where the
                        // UPDATE uses the variable. Because of the break, only the first JObject
                        // column of each update is handled. Column.Value keeps the variable name
                        // after this returns.
                        column.ConvertFunction = null;
                        builder.Append($"{variableName} := {CalculateScriptValue(column)};");
                        builder.Append("\r\n");
                        column.Value = variableName;
                        column.ConvertFunction = convertFunction;
                        break;
                    }
                }

                // If the variable name was rendered as a quoted literal, the Replace removes the
                // quotes so the statement reads the variable.
                builder.Append(GenerateUpdate(EProviderType.SqlServer, update).Replace("'" + variableName + "'", variableName));
                builder.Append(";\r\n");
            }

            builder.Append(" END;");
        }

        private static void UpdateForSqlServer(List<Update> updates, StringBuilder builder)
        {
            foreach (Update update in updates)
            {
                builder.Append(GenerateUpdate(EProviderType.SqlServer, update));
                builder.Append(";\r\n");
            }
        }

        private static string GetFieldsUpdate(List<Column> fieldsToUpdate)
        {
            return GetFieldsAndValuesBySeparator(fieldsToUpdate, ",");
        }

        private static string GetAnd(List<Column> fieldsInAnd)
        {
            return GetFieldsAndValuesBySeparator(fieldsInAnd, " AND ");
        }

        private static string GetFieldsAndValuesBySeparator(List<Column> fieldsToUpdate, string separator)
        {

            string[] array = new string[fieldsToUpdate.Count];
            for (int x = 0; x < fieldsToUpdate.Count; x++)
            {
                Column field = fieldsToUpdate[x];

                var convertItemValue = CalculateScriptValue(field);
                array[x] = $"{field.Name} = {convertItemValue}";
            }

            return string.Join(separator, array);
        }
    }
}
