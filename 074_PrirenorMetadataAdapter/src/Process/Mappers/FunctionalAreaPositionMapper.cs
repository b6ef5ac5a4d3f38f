/*
 * Maps a catalog object onto a functional-area-position relational row by picking a concrete
 * mapper from the catalog object's Type. The factory lookup chooses the implementation, and that
 * mapper fills the row from the catalog object and its JSON.
 */
using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Metadata.Adapter.Process.Common;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.Adapter.Process.Mappers.FunctionalAreaPosition;
using Prirenor.Metadata.Process.Catalog;
using System;
using System.Collections.Generic;

namespace Prirenor.Metadata.Adapter.Process.Mappers
{
    internal class FunctionalAreaPositionMapper : IRelationalObjectMapper
    {
        private readonly IFunctionalAreaPositionConcreteMapperFactory _functionalAreaPositionConcreteMapperFactory;

        public FunctionalAreaPositionMapper(IFunctionalAreaPositionConcreteMapperFactory functionalAreaPositionConcreteMapperFactory)
        {
            _functionalAreaPositionConcreteMapperFactory = functionalAreaPositionConcreteMapperFactory;
        }

        public void BuildCatalogObjectToRelational(IRelationalObject relationalObject, MetaDataCatalogObject metadataCatalogObject, Dictionary<Guid, MetaDataCatalogObject> processesCatalogObjects, IJsonObject jsonObject)
        {
            // The cast throws InvalidCastException for any relational object that is not a
            // FunctionalAreaPositionRelational.
            var functionalAreaPositionRelational = (FunctionalAreaPositionRelational)relationalObject;
            IFuntionlaAreaPositionConcreteMapper functionalAreaPositionConcreteMapper;
            // When the factory has no mapper registered for this Type, the method returns without
            // touching the row and raises no error, so unknown types are skipped.
            if (_functionalAreaPositionConcreteMapperFactory.TryGetInstance(metadataCatalogObject.Type, out functionalAreaPositionConcreteMapper))
            {
                functionalAreaPositionConcreteMapper.Map(functionalAreaPositionRelational, metadataCatalogObject, jsonObject);
            }   
        }
    }
}
