using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.Adapter.Process.Common;
using Prirenor.Metadata.Process.Catalog;

namespace Prirenor.Metadata.Adapter.Process.Lane
{
    /// <summary>
    /// Provides the service to map lane to functional area relational table
    /// </summary>
    internal interface ILaneCatalogToFunctionalAreaMapper
    {
        /// <summary>
        /// Builds the lane catalog object to functional area relational.
        /// </summary>
        /// <param name="relationalObject">The fuctional area relational.</param>
        /// <param name="laneCatalog">The lane catalog.</param>
        /// <param name="laneJsonObject">The lane json object.</param>
        FunctionalAreaRelational BuildLaneCatalogObjectToFunctionalAreaRelational(FunctionalAreaRelational relationalObject, 
            LaneCatalog laneCatalog,
            IJsonObject laneJsonObject);
    }
}
