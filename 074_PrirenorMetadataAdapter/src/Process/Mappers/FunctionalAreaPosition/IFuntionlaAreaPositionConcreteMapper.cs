using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.Adapter.Process.Common;
using Prirenor.Metadata.Process.Catalog;

namespace Prirenor.Metadata.Adapter.Process.Mappers.FunctionalAreaPosition
{
    /// <summary>
    /// Concrete mapper for FunctionalAreaPosition relationologization
    /// </summary>
    internal interface IFuntionlaAreaPositionConcreteMapper
    {
        /// <summary>
        /// Gets the functional area position relational.
        /// </summary>
        /// <param name="functionalAreaPositionRelational">The functional area position relational.</param>
        /// <param name="metadaCatalogObject">The metada catalog object.</param>
        /// <param name="jsonObject">The json object.</param>
        void Map(FunctionalAreaPositionRelational functionalAreaPositionRelational,
            MetaDataCatalogObject metadaCatalogObject,
            IJsonObject jsonObject);
    }
}
