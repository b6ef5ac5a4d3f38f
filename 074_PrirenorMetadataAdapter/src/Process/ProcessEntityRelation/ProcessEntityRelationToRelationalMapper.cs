/*
 * Fills a row that links a process class, an entity and an attribute, using a relation catalog
 * entry and its JSON. The relation id service turns each GUID into an integer id for its own
 * table: the entry itself, its attrib and entity references, and its parent class.
 */
using System;
using Prirenor.Injection.Attributes;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Metadata.Adapter.Process.Common;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.Process.Catalog;

namespace Prirenor.Metadata.Adapter.Process.ProcessEntityRelation
{
    [DefaultInterfaceImplementation(
        LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    internal class ProcessEntityRelationToRelationalMapper : IProcessEntityRelationToRelationalMapper
    {
        private readonly IRelationGuidId _relationGuidId;
        private readonly IReferenceMapper _referenceMapper;

        public ProcessEntityRelationToRelationalMapper(IRelationGuidId relationGuidId, IReferenceMapper referenceMapper)
        {
            _relationGuidId = relationGuidId;
            _referenceMapper = referenceMapper;
        }

        public void BuildCatalogObjectToRelational(BaWfClassEntityRelational wfClassEntityRelational, Prirenor.Metadata.Process.Catalog.ProcessEntityRelation processEntityRelationCatalog, IJsonObject jsonObject)
        {
            wfClassEntityRelational = wfClassEntityRelational ?? new BaWfClassEntityRelational();
            MapJObjectToWfClassRelational(processEntityRelationCatalog, jsonObject, wfClassEntityRelational);
        }

        private void MapJObjectToWfClassRelational(MetaDataCatalogObject processEntityRelationCatalog, IJsonObject processEntityRelationJsonObject, BaWfClassEntityRelational wfClassRelational)
        {
            // The entry's own GUID is stored twice: converted to a BaWfClass_Entity id here, and
            // unchanged in GuidWfClassEntity.
            wfClassRelational.IdWfClassEntity = _relationGuidId.GetId(processEntityRelationCatalog.Id.Value, TableType.BaWfClass_Entity);

            Guid referencedGuid;

            // Both the attrib and the entity reference must resolve, because .Value throws when
            // the reference mapper returns no GUID. The same local holds each reference in turn.
            referencedGuid = _referenceMapper.GetReferenceGuid(processEntityRelationJsonObject, "attrib").Value;
            wfClassRelational.IdAttrib = _relationGuidId.GetId(referencedGuid, TableType.Attrib);

            referencedGuid = _referenceMapper.GetReferenceGuid(processEntityRelationJsonObject, "entity").Value;
            wfClassRelational.IdEnt = _relationGuidId.GetId(referencedGuid, TableType.Entity);

            // ParentId must hold a value; it names the owning process class. A missing metadata
            // state becomes 0.
            wfClassRelational.IdWfClass = _relationGuidId.GetId(processEntityRelationCatalog.ParentId.Value, TableType.WfClass);
            wfClassRelational.DplyWfClassEntity = processEntityRelationCatalog.MetadataState ?? 0;
            wfClassRelational.GuidWfClassEntity = processEntityRelationCatalog.Id.Value;
        }
    }
}
