/*
 * Renders one SQL Server statement for a scope definition from the resource templates. A Merge
 * action formats a ScopeDefinitionRelational, and a Delete action formats the Id of a
 * RelationalObjectForDelete. The relational object has to match the action type, or the cast
 * throws.
 */
using System.Text;
using Prirenor.Metadata.Adapter.AdapterForStudio.Base;
using Prirenor.Metadata.Adapter.AdapterForStudio.Base.Interfaces;
using Prirenor.Metadata.Adapter.AdapterForStudio.ScopeDefinition.Mappers;
using Prirenor.Metadata.Adapter.Common.ScopeDefinition.Entities;
using Prirenor.Metadata.Adapter.Interfaces.Model.Base;

namespace Prirenor.Metadata.Adapter.AdapterForStudio.ScopeDefinition.ScriptBuilders
{
    class ScopeDefinitionScriptBuilderSqlServer : IScriptBuilderStudio
    {
        public string GetScript(AdapterAction relationalObject)
        {
            StringBuilder re = new StringBuilder();
            // An action type other than Merge or Delete falls through without appending, so the
            // method returns an empty string.
            switch (relationalObject.ScriptActionType)
            {
                case (ScriptActionType.Merge):
                    {
                        var relational = (ScopeDefinitionRelational)relationalObject.RelationalObject;

                        // The scope Guid, the deployment state (0 when null) and the parent Guid
                        // fill slots {0}, {1} and {2}; no value here goes through quote escaping.
                        re.AppendLine(string.Format(ScopeDefinitionAdapterResource.MergeScopeDefinitionSqlServer, relational.GuidScopeDef, relational.DplyScopeDef ?? 0, relational.GuidParent));

                        break;
                    }
                case (ScriptActionType.Delete):
                    {

                        var relational = (RelationalObjectForDelete)relationalObject.RelationalObject;
                        re.AppendLine(string.Format(ScopeDefinitionAdapterResource.DeleteScopeDefinitionSqlServer, relational.Id));
                        break;
                    }
            }
            

            return re.ToString(); ;
        }
    }
}
