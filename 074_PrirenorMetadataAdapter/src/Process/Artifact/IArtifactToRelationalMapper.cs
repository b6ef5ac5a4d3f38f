using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.Adapter.Process.Common;
using Prirenor.Metadata.Process.Catalog;

namespace Prirenor.Metadata.Adapter.Process.Artifact
{
    /// <summary>
    /// Provides the service to build a Artifact Catalog in the respective relational model 
    /// </summary>
    internal interface IArtifactToRelationalMapper
    {
        /// <summary>
        /// Builds the catalog object relational output.
        /// </summary>
        /// <param name="taskRelational">The task relational.</param>
        /// <param name="artifactCatalog">The artifact catalog.</param>
        /// <param name="jsonObject">The json object.</param>
        void BuildCatalogObjectToRelational(TaskRelational taskRelational,
            ArtifactCatalog artifactCatalog,
            IJsonObject jsonObject);
    }
}
