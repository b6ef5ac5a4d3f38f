/*
 * Renders one Oracle SQL statement for a scope definition. The action's ScriptActionType chooses
 * between a merge built from a ScopeDefinitionRelational and a delete by Id built from a
 * RelationalObjectForDelete. That type must match the relational object's type for the cast to
 * succeed.
 */
using System.Text;
using Prirenor.Metadata.Adapter.AdapterForStudio.Base;
using Prirenor.Metadata.Adapter.AdapterForStudio.Base.Interfaces;
using Prirenor.Metadata.Adapter.AdapterForStudio.ScopeDefinition.Mappers;
using Prirenor.Metadata.Adapter.Common.ScopeDefinition.Entities;
using Prirenor.Metadata.Adapter.Interfaces.Model.Base;

namespace Prirenor.Metadata.Adapter.AdapterForStudio.ScopeDefinition.ScriptBuilders
{
    class ScopeDefinitionScriptBuilderOracle : IScriptBuilderStudio
    {
        public string GetScript(AdapterAction relationalObject)
        {
            StringBuilder re = new StringBuilder();
            // Other action types leave the builder empty, so an empty string is returned.
            switch (relationalObject.ScriptActionType)
            {
                case (ScriptActionType.Merge):
                    {
                        var relational = (ScopeDefinitionRelational)relationalObject.RelationalObject;

                        // Slots {0} to {2} get the scope Guid, the deployment state with null
                        // written as 0, and the parent Guid; none of these values is escaped.
                        re.AppendLine(string.Format(ScopeDefinitionAdapterResource.MergeScopeDefinitionOracle, relational.GuidScopeDef, relational.DplyScopeDef ?? 0, relational.GuidParent));

                        break;
                    }
                case (ScriptActionType.Delete):
                    {
                        var relational = (RelationalObjectForDelete)relationalObject.RelationalObject;
                        re.AppendLine(string.Format(ScopeDefinitionAdapterResource.DeleteScopeDefinitionOracle, relational.Id));
                        break;
                    }
            }
            return re.ToString(); ;
        }
    }
}
