/*
 * Adapts the functional-area-position mapper interface to lane catalog objects. The object is cast
 * to LaneCatalog, and ILaneToRelationalMapper builds the position and its functional area.
 */
using Prirenor.Metadata.Adapter.Process.Common;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.Adapter.Process.Lane;
using Prirenor.Metadata.Process.Catalog;

namespace Prirenor.Metadata.Adapter.Process.Mappers.FunctionalAreaPosition
{
    internal class LaneToFuntionalAreaPositionMapper : IFuntionlaAreaPositionConcreteMapper
    {
        private readonly ILaneToRelationalMapper _laneToRelationalMapper;

        public LaneToFuntionalAreaPositionMapper(ILaneToRelationalMapper laneToRelationalMapper)
        {
            _laneToRelationalMapper = laneToRelationalMapper;
        }

        public void Map(FunctionalAreaPositionRelational functionalAreaPositionRelational, MetaDataCatalogObject metaDataCatalogObject, IJsonObject jsonObject)
        {
            // Anything that is not a LaneCatalog throws InvalidCastException.
            var laneCatalog = (LaneCatalog)metaDataCatalogObject;
            _laneToRelationalMapper.BuildCatalogObjectToRelational(functionalAreaPositionRelational, laneCatalog, jsonObject);
        }
    }
}
