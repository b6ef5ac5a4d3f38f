/*
 * Maps an SColumn's DBType to the type text for SQL Server or Oracle. It uses a table of
 * definitions that is deserialized once from a JSON resource and cached in a static field.
 */
using System;
using System.Collections.Generic;
using PrireNor.Commons.DataBase.Model.SchemaScriptGenerator;
using Prirenor.DA.Defs;
using Newtonsoft.Json;

namespace PrireNor.Commons.DataBase.SchemaScriptGenerator
{
    public static class ColumnFilter
    {
        public static string Getsqlserverdbtype(SColumn input)
        {
            return Getdbtype(input, EProviderType.SqlServer);
        }

        public static string Getoracledbtype(SColumn input)
        {
            return Getdbtype(input, EProviderType.Oracle);
        }

        private static string Getdbtype(SColumn input, EProviderType providerType)
        {
            var definitions = SColumnDbType.GetDefinitions();


            // SColumn lowercases DBType, so keys in the resource must be lowercase for this
            // case-sensitive lookup to find them. An unknown type throws.
            if (!definitions.ContainsKey(input.DBType))
            {
                throw new Exception($"scolumn dbType {input.DBType} has not in sColumnDefintions!");
            }

            var sColumnDefintion = definitions[input.DBType];

            string resultDbType = null;
            var dbTypeResult = (providerType == EProviderType.Oracle) ? sColumnDefintion.Oracle : sColumnDefintion.SqlServer;
            // For a definition with HasDynamicSize true and an SqlServer text of nvarchar, a Size
            // of 50 gives nvarchar(50). A Size left at 0 gives nvarchar(0).
            if (sColumnDefintion.HasDynamicSize)
            {
                resultDbType = $"{dbTypeResult}({input.Size})";
            }
            else
            {
                resultDbType = dbTypeResult;
            }

            return resultDbType;
        }
    }

    public class SColumnDbType
    {
        private static Dictionary<string, SColumnDbType> _definitions;

        public string SqlServer { get; set; }
        public string Oracle { get; set; }
        public bool HasDynamicSize { get; set; }

        public static Dictionary<string, SColumnDbType> GetDefinitions()
        {
            // The resource is parsed only on the first call. Later calls return the same
            // dictionary instance, so any change a caller makes to it persists.
            if (_definitions == null)
            {
                _definitions = JsonConvert.DeserializeObject<Dictionary<string, SColumnDbType>>(ResourcesDefinition.SColumnDbType);
            }

            return _definitions;
        }
    }
}
