using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.Adapter.Process.Common;
using Prirenor.Metadata.Process.Catalog;

namespace Prirenor.Metadata.Adapter.Process.Mappers.Phase
{
    /// <summary>
    /// Provides the service to map fields in a through wrapper objects 
    /// for Phase purposes only
    /// </summary>
    internal interface IPhaseConcreteMapper
    {
        /// <summary>
        /// Maps the phase specific properties from a catalog object to relational object.
        /// </summary>
        /// <param name="phaseRelational">The phase relational.</param>
        /// <param name="metadataCatalogObject">The metadata catalog object.</param>
        /// <param name="jsonObject">The json object.</param>
        void Map(PhaseRelational phaseRelational,
            MetaDataCatalogObject metadataCatalogObject,
            IJsonObject jsonObject);
    }
}
