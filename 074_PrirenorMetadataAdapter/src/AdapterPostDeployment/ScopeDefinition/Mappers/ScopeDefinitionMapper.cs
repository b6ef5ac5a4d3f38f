/*
 * Maps a scope attribute from the catalog to its scope definition row, resolving its numeric id
 * through IRelationGuidId under TableType.BaScopeDef.
 */
using Prirenor.Metadata.Adapter.Common.ScopeDefinition.Entities;
using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Metadata.Scopes;

namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.ScopeDefinition.Mappers
{
    internal static class ScopeDefinitionMapper
    {
        internal static ScopeDefinitionRelational BuildRelationalObjectFromCatalogObject(ScopeAttribute scopeAttribute, IRelationGuidId relationGuidId)
        {
            // No null check comes before Id.Value, so an attribute without an Id throws
            // InvalidOperationException. A null MetadataState becomes 0, and the name column is
            // always left null.
            var scopeDefinitionRelational = new ScopeDefinitionRelational
            {
                GuidScopeDef = scopeAttribute.Id,
                DplyScopeDef = scopeAttribute.MetadataState ?? 0,
                IdScopeDef = relationGuidId.GetId(scopeAttribute.Id.Value, TableType.BaScopeDef),
                SdScopeDefName = null,
                GuidParent = scopeAttribute.ParentId,
                IsSystem = scopeAttribute.IsSystem
            };

            return scopeDefinitionRelational;
        }
    }
}
