/*
 * Derives relational naming from metadata types with pure lookups and no shared state. One method
 * gives the GUID column name for an entity table, and the other strips suffixes from a type name
 * and then renames a few types to their table names.
 */
namespace Prirenor.Metadata.Adapter.AdapterPostDeployment
{
    using Newtonsoft.Json.Linq;
    using System;

    internal static class AdapterPersisterCommon
    {
        internal static string GetGuidColumn(string entityTableName)
        {
            switch (entityTableName)
            {
                case "ORG":
                    return "GUIDORGANIZATION";
                case "WFUSER":
                    return "GUIDUSER";
                case "ORGPOSITION":
                    return "GUIDPOSITION";
                default:
                    // Any table not listed just gets a GUID prefix, e.g. FACT gives GUIDFACT.
                    return "GUID" + entityTableName;
            }
        }

        internal static string GetTableName(Type type)
        {
            // Both words are removed wherever they occur, e.g. ScopeDefinitionItemRelational
            // becomes ScopeDefinitionItem, which the switch then maps to BAScopeItemDef; names not
            // listed pass through unchanged.
            var tableName = type.Name.Replace("Relational", "").Replace("Adapter", "");
            switch (tableName)
            {
                case "Holiday":
                    tableName = "HolidaySchema";
                    break;

                case "WorkCalendar":
                    tableName = "WorkingTimeSchema";
                    break;

                case "ScopeDefinition":
                    tableName = "BAScopeDef";
                    break;

                case "ScopeDefinitionItem":
                    tableName = "BAScopeItemDef";
                    break;

                case "BaWfClassEntity":
                    tableName = "BaWfClass_Entity";
                    break;
            }

            return tableName;
        }
    }
}
