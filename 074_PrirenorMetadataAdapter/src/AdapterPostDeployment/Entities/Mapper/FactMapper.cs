/*
 * Builds a FactRelationalAdapter row from a catalog Fact. Each GUID reference is turned into a
 * relational integer id through IRelationGuidId.GetId: the fact's own id against the Fact table,
 * and the left entity, right entity and parent relation against the Entity table. The original
 * fact GUID is also kept in GuidFact.
 */
using Prirenor.Metadata.Adapter.AdapterPostDeployment.Entities.Relational;
using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Metadata.Entities;

namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.Entities.Mapper
{
    internal static class FactMapper
    {
        #region Methods

        internal static FactRelationalAdapter BuildRelationalObjectFromCatalogObject(Fact factCatalog,IRelationGuidId relationGuidId )
        {
            // Id and ParentId are read with .Value, so both must be set or the mapping throws
            // InvalidOperationException.
            var idFact = factCatalog.Id.Value;

            return new FactRelationalAdapter
            {
                IdFact = relationGuidId.GetId(idFact, TableType.Fact),
                FactName = factCatalog.CatalogName,
                FactDisplayName = factCatalog.DisplayName,
                FactSrc = factCatalog.Source,
                GuidFact = idFact,
                DplyFact = GetMetadataState(factCatalog.MetadataState),
                FactLogged = factCatalog.Logged,
                Bidirectional = factCatalog.Bidirectional,
                FactDisplayOrder = factCatalog.Order,
                IsVisible = factCatalog.Visible,
                IdLeftEntity = GetLeftEntity(factCatalog, relationGuidId),
                IdRightEntity = GetRigthEntity(factCatalog, relationGuidId),
                IdParentRelation = GetParentRelation(factCatalog, relationGuidId),
                IdFactRelationType = (short) factCatalog.RelationalType,
                IsSystem = factCatalog.IsSystem,
                Automapped = factCatalog.Automapped
            };
        }

        #endregion Methods

        #region Support Methods

        private static int? GetParentRelation(Fact factCatalog, IRelationGuidId relationGuidId)
        {
            // The parent relation is optional, and a missing one stays null instead of being
            // resolved.
            return factCatalog.ParentRelation.HasValue ? relationGuidId.GetId(factCatalog.ParentRelation.Value, TableType.Entity) : (int?)null;
        }

        private static int GetRigthEntity(Fact factCatalog, IRelationGuidId relationGuidId)
        {
            return relationGuidId.GetId(factCatalog.RightEntity, TableType.Entity);
        }

        private static int GetLeftEntity(Fact factCatalog, IRelationGuidId relationGuidId)
        {
            // The left side of the fact is its ParentId, resolved as an Entity id.
            return relationGuidId.GetId(factCatalog.ParentId.Value, TableType.Entity);
        }

        private static short GetMetadataState(short? metadataState)
        {
            // A missing metadata state is stored as 0.
            var state = metadataState ?? 0;

            return state;
        }
        #endregion
    }
}
