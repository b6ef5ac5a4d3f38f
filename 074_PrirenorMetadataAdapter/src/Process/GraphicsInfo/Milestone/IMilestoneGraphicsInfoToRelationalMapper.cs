using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.Adapter.Process.Common;
using Prirenor.Metadata.Process.Catalog;

namespace Prirenor.Metadata.Adapter.Process.GraphicsInfo.Milestone
{
    /// <summary>
    /// Provides the service to map milestone proceslets to phase relatinal table
    /// </summary>
    internal interface IMilestoneGraphicsInfoToRelationalMapper
    {
        /// <summary>
        /// Builds the catalog object to relational.
        /// </summary>
        /// <param name="phaseRelational">The phase relational.</param>
        /// <param name="milestoneCatalog">The milestone catalog.</param>
        /// <param name="jsonObject">The json object.</param>
        void BuildCatalogObjectToRelational(PhaseRelational phaseRelational, 
            ElementGraphicsInfoCatalog milestoneCatalog, 
            IJsonObject jsonObject);
    }
}
