/*
 * Fills a phase relational row by dispatching on the catalog object's Type to a concrete phase
 * mapper obtained from the injected factory.
 */
using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Metadata.Adapter.Process.Common;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.Adapter.Process.Mappers.Phase;
using Prirenor.Metadata.Process.Catalog;
using Prirenor.Interfaces.MetadataManager;
using System;
using System.Collections.Generic;

namespace Prirenor.Metadata.Adapter.Process.Mappers
{
    internal class PhaseMapper : IRelationalObjectMapper
    {
        private readonly IPhaseConcreteMapperFactory _phaseConcreteMapperFactory;

        public PhaseMapper(IPhaseConcreteMapperFactory phaseConcreteMapperFactory)
        {
            _phaseConcreteMapperFactory = phaseConcreteMapperFactory;
        }

        public void BuildCatalogObjectToRelational(IRelationalObject relationalObject, MetaDataCatalogObject metadataObjectAdapter, Dictionary<Guid, MetaDataCatalogObject> processesCatalogObjects, IJsonObject jsonObject)
        {
            // The cast throws InvalidCastException for any relational object that is not a
            // PhaseRelational.
            var phaseRelational = (PhaseRelational)relationalObject;
            IPhaseConcreteMapper phaseConcreteMapper;
            // A Type with no registered mapper leaves the row unchanged and raises no error.
            if (_phaseConcreteMapperFactory.TryGetInstance(metadataObjectAdapter.Type, out phaseConcreteMapper))
            {
                phaseConcreteMapper.Map(phaseRelational, metadataObjectAdapter, jsonObject);
            }
        }
    }
}
