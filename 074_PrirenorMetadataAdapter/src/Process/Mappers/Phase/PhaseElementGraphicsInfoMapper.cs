/*
 * Maps an element-graphics-info catalog object onto a phase relational row. It casts the object
 * and hands the phase, the catalog and the JSON to the milestone graphics-info mapper, which does
 * all of the mapping.
 */
namespace Prirenor.Metadata.Adapter.Process.Mappers.Phase
{
    using Entities.Relational;
    using Catalog = Prirenor.Metadata.Process.Catalog;
    using Common;
    using GraphicsInfo.Milestone;

    internal class PhaseElementGraphicsInfoMapper : IPhaseConcreteMapper
    {
        private readonly IMilestoneGraphicsInfoToRelationalMapper _milestoneGraphicsInfoToRelationalMapper;

        public PhaseElementGraphicsInfoMapper(IMilestoneGraphicsInfoToRelationalMapper milestoneGraphicsInfoToRelationalMapper)
        {
            _milestoneGraphicsInfoToRelationalMapper = milestoneGraphicsInfoToRelationalMapper;
        }

        public void Map(PhaseRelational phaseRelational, Catalog.MetaDataCatalogObject metadataCatalogObject,
            IJsonObject jsonObject)
        {
            // The explicit cast throws InvalidCastException when the catalog object is of another
            // type. A null reference passes through unchanged to the delegate.
            var graphicsInfoCatalog = (Catalog.ElementGraphicsInfoCatalog) metadataCatalogObject;
            _milestoneGraphicsInfoToRelationalMapper.BuildCatalogObjectToRelational(phaseRelational, graphicsInfoCatalog,
                jsonObject);
        }
    }
}
