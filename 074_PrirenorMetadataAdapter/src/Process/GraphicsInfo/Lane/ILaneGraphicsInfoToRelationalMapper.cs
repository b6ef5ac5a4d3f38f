using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.Adapter.Process.Common;
using Prirenor.Metadata.Process.Catalog;

namespace Prirenor.Metadata.Adapter.Process.GraphicsInfo.Lane
{
    /// <summary>
    /// Provides to transform a catalog object to a relational
    /// </summary>
    internal interface ILaneGraphicsInfoToRelationalMapper
    {
        /// <summary>
        /// Builds the catalog object to relational.
        /// </summary>
        /// <param name="laneRelational">The lane relational.</param>
        /// <param name="laneGraphicsInfoCatalogCatalog">The lane graphics information catalog catalog.</param>
        /// <param name="jsonObject">The json object.</param>
        void BuildCatalogObjectToRelational(FunctionalAreaPositionRelational laneRelational, 
            ElementGraphicsInfoCatalog laneGraphicsInfoCatalogCatalog, 
            IJsonObject jsonObject);
    }
}
