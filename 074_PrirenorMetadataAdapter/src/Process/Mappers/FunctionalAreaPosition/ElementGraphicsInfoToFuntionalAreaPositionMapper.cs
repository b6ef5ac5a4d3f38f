/*
 * Adapts the functional-area-position mapper interface to lane graphics info. The catalog object
 * is cast to ElementGraphicsInfoCatalog, and the work goes to the lane graphics mapper, which sets
 * the position's DiagramYPos.
 */
using Prirenor.Metadata.Adapter.Process.Common;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.Adapter.Process.GraphicsInfo.Lane;
using Prirenor.Metadata.Process.Catalog;

namespace Prirenor.Metadata.Adapter.Process.Mappers.FunctionalAreaPosition
{
    internal class ElementGraphicsInfoToFuntionalAreaPositionMapper : IFuntionlaAreaPositionConcreteMapper
    {
        private readonly ILaneGraphicsInfoToRelationalMapper _laneGraphicsInfoToRelationalMapper;

        public ElementGraphicsInfoToFuntionalAreaPositionMapper(ILaneGraphicsInfoToRelationalMapper laneGraphicsInfoToRelationalMapper)
        {
            _laneGraphicsInfoToRelationalMapper = laneGraphicsInfoToRelationalMapper;
        }

        public void Map(FunctionalAreaPositionRelational functionalAreaPositionRelational, MetaDataCatalogObject metadataCatalogObject, IJsonObject jsonObject)
        {
            // A catalog object of any other type throws InvalidCastException here.
            var laneElementGraphicsInfo = (ElementGraphicsInfoCatalog)metadataCatalogObject;
            _laneGraphicsInfoToRelationalMapper.BuildCatalogObjectToRelational(functionalAreaPositionRelational, laneElementGraphicsInfo, jsonObject);
        }
    }
}
