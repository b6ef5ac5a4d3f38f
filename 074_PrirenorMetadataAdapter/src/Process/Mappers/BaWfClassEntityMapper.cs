/*
 * Adapts the generic relational-mapper contract to process entity relations. The caller passes a
 * relational object and a catalog object; both are cast to their concrete types, and the work is
 * handed to the injected process-entity-relation mapper.
 */
using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Metadata.Adapter.Process.Common;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.Process.Catalog;
using System;
using System.Collections.Generic;
using Prirenor.Metadata.Adapter.Process.ProcessEntityRelation;

namespace Prirenor.Metadata.Adapter.Process.Mappers
{
    internal class BaWfClassEntityMapper : IRelationalObjectMapper
    {
        private readonly IProcessEntityRelationToRelationalMapper _processEntityRelationToRelationalMapper;

        public BaWfClassEntityMapper(IProcessEntityRelationToRelationalMapper processEntityRelationToRelationalMapper)
        {
            _processEntityRelationToRelationalMapper = processEntityRelationToRelationalMapper;
        }

        public void BuildCatalogObjectToRelational(IRelationalObject relationalObject, MetaDataCatalogObject metadataObjectAdapter, Dictionary<Guid, MetaDataCatalogObject> processesCatalogObjects, IJsonObject jsonObject)
        {
            // Both casts throw InvalidCastException when the caller passes a relational object or
            // a catalog object of another type, so this mapper has to be chosen to match both of
            // them.
            var baWfClassEntityRelational = (BaWfClassEntityRelational)relationalObject;
            var processEntityRelationCatalogObject = (Prirenor.Metadata.Process.Catalog.ProcessEntityRelation) metadataObjectAdapter;
            _processEntityRelationToRelationalMapper.BuildCatalogObjectToRelational(baWfClassEntityRelational, processEntityRelationCatalogObject, jsonObject);
        }
    }
}
