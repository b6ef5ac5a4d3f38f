/*
 * Maps a milestone catalog object onto a phase relational row: Map casts it to MilestoneCatalog
 * and passes the phase, the catalog and the JSON to the injected milestone mapper.
 */
namespace Prirenor.Metadata.Adapter.Process.Mappers.Phase
{
    using Entities.Relational;
    using Common;
    using Catalog = Prirenor.Metadata.Process.Catalog;
    using Milestone;

    internal class PhaseMilestoneMapper : IPhaseConcreteMapper
    {
        private readonly IMilestoneToRelationalMapper _milestoneToRelationalMapper;

        public PhaseMilestoneMapper(IMilestoneToRelationalMapper milestoneToRelationalMapper)
        {
            _milestoneToRelationalMapper = milestoneToRelationalMapper;
        }

        public void Map(PhaseRelational phaseRelational, Catalog.MetaDataCatalogObject metadataCatalogObject,
          IJsonObject jsonObject)
        {
            // A catalog object of any other type makes this cast throw InvalidCastException before
            // anything is written.
            var milestoneCatalog = (Catalog.MilestoneCatalog)metadataCatalogObject;
            _milestoneToRelationalMapper.BuildCatalogObjectToRelational(phaseRelational, milestoneCatalog, jsonObject);

        }
    }
}
