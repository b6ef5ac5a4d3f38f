/*
 * Converts a scope item definition from the catalog into its relational row, translating its GUIDs
 * into numeric ids through IRelationGuidId. The public entry point validates the two required
 * GUIDs before mapping, so the .Value reads in the mapping never meet a null Id or ParentId.
 */
using System;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata.Adapter.Common.ScopeDefinition.Entities;
using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Metadata.Scopes;

namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.ScopeDefinition.Mappers
{
    internal static class ScopeDefinitionItemMapper
    {
        internal static ScopeDefinitionItemRelational BuildRelationalObjectFromCatalogObject(ScopeItemDefinition scopeItemDefinition, IRelationGuidId relationGuidId)
        {
            CheckForNullParameters(scopeItemDefinition.Id, scopeItemDefinition.ParentId);

            return MapScopeDefinitionItemRelational(scopeItemDefinition, relationGuidId);
        }

        private static ScopeDefinitionItemRelational MapScopeDefinitionItemRelational(ScopeItemDefinition scopeItemDefinition, IRelationGuidId relationGuidId)
        {
            // Three lookups go through relationGuidId, each keyed by table type. The item itself
            // is looked up under BaScopeItemDef, its parent scope definition under BaScopeDef and,
            // only when present, its related entity under Entity; a null RelatedEntity leaves
            // IdEnt null. A null MetadataState is stored as deployment state 0, and the two enums
            // are stored as their int values.
            var scopeDefinitionItemRelational = new ScopeDefinitionItemRelational
            {
                IdScopeItemDef = relationGuidId.GetId(scopeItemDefinition.Id.Value, TableType.BaScopeItemDef),
                DplyScopeItemDef = scopeItemDefinition.MetadataState ?? 0,
                GuidScopeItemDef = scopeItemDefinition.Id,
                GuidScopeDef = scopeItemDefinition.ParentId,
                GuidEnt = scopeItemDefinition.RelatedEntity,
                SidName = scopeItemDefinition.CatalogName,
                SidItemType = (int)scopeItemDefinition.ItemType,
                SidDataType = (int)scopeItemDefinition.DataType,
                SidDisplayName = scopeItemDefinition.DisplayName,
                SidDescription = scopeItemDefinition.Description,
                SidHelpText = scopeItemDefinition.HelpText,
                IdEnt = scopeItemDefinition.RelatedEntity == null ? null : (int?)relationGuidId.GetId(scopeItemDefinition.RelatedEntity.Value, TableType.Entity),
                IdScopeDef = relationGuidId.GetId(scopeItemDefinition.ParentId.Value, TableType.BaScopeDef),
                IsSystem = scopeItemDefinition.IsSystem
            };

            return scopeDefinitionItemRelational;
        }

        private static void CheckForNullParameters(Guid? id, Guid? parentId)
        {
            if (id == null)
            {
                // The names reported are id and parentId, after this helper's arguments and not
                // the properties of the scope item definition.
                throw new ArgumentNullException("id");
            }

            if (parentId == null)
            {
                throw new ArgumentNullException("parentId");
            }
        }
    }
}
