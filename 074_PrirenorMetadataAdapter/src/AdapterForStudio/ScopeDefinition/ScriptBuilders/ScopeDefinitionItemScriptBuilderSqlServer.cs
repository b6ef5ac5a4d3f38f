/*
 * Renders one SQL Server statement for a scope definition item from the
 * ScopeDefinitionAdapterResource templates. Merge actions format the fields of a
 * ScopeDefinitionItemRelational, and Delete actions format only the Id of a
 * RelationalObjectForDelete. The relational object must be of the type that matches the action, or
 * the cast throws.
 */
using System;
using System.Text;
using Prirenor.Metadata.Adapter.AdapterForStudio.Base;
using Prirenor.Metadata.Adapter.AdapterForStudio.Base.Interfaces;
using Prirenor.Metadata.Adapter.AdapterForStudio.ScopeDefinition.Mappers;
using Prirenor.Metadata.Adapter.Common.ScopeDefinition.Entities;
using Prirenor.Metadata.Adapter.Interfaces.Model.Base;

namespace Prirenor.Metadata.Adapter.AdapterForStudio.ScopeDefinition.ScriptBuilders
{
    class ScopeDefinitionItemScriptBuilderSqlServer : IScriptBuilderStudio
    {
        public string GetScript(AdapterAction relationalObject)
        {
            StringBuilder re = new StringBuilder();
            // An action type that is neither Merge nor Delete adds no text, so the result is an
            // empty string.
            switch (relationalObject.ScriptActionType)
            {
                case (ScriptActionType.Merge):
                    {
                        var relational = (ScopeDefinitionItemRelational)relationalObject.RelationalObject;

                        // The ten values go into slots {0} to {9} in this order; the Guids and
                        // integers are passed as they are, the four text fields are quote-escaped,
                        // and a null deployment state becomes 0.
                        re.AppendLine(string.Format(ScopeDefinitionAdapterResource.MergeScopeDefinitionItemSqlServer, relational.GuidScopeItemDef, relational.GuidScopeDef, relational.GuidEnt, EscapeSqlText(relational.SidName), relational.SidItemType, relational.SidDataType, EscapeSqlText(relational.SidDisplayName), EscapeSqlText(relational.SidDescription), EscapeSqlText(relational.SidHelpText), relational.DplyScopeItemDef ?? 0));

                        break;
                    }
                case (ScriptActionType.Delete):
                    {
                        var relational = (RelationalObjectForDelete)relationalObject.RelationalObject;

                        re.AppendLine(string.Format(ScopeDefinitionAdapterResource.DeleteScopeDefinitionItemSqlServer, relational.Id));
                        break;
                    }
            }
           
            
            return re.ToString(); ;
        }

        /// <summary>
        /// Replaces every ' with '' so the value cannot end the SQL literal early, turning it's
        /// into it''s; a null value is returned as null and formats as empty text.
        /// </summary>
        private static string EscapeSqlText(object value)
        {
            return value == null ? null : value.ToString().Replace("'", "''");
        }
    }
}
