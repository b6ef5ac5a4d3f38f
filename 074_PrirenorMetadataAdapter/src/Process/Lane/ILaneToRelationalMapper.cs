using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.Adapter.Process.Common;
using Prirenor.Metadata.Process.Catalog;

namespace Prirenor.Metadata.Adapter.Process.Lane
{
    /// <summary>
    /// Provides the service to map a lane proceslet to a relational table
    /// </summary>
    internal interface ILaneToRelationalMapper
    {
        /// <summary>
        /// Builds the catalog object to relational.
        /// </summary>
        /// <param name="laneRelational">The lane relational.</param>
        /// <param name="laneCatalog">The lane catalog.</param>
        /// <param name="jsonObject">The json object.</param>
        void BuildCatalogObjectToRelational(FunctionalAreaPositionRelational laneRelational, 
            LaneCatalog laneCatalog, 
            IJsonObject jsonObject);
    }
}
