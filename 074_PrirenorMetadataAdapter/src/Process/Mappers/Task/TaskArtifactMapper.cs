/*
 * Maps an artifact catalog object onto a task relational row by casting it to ArtifactCatalog. It
 * then delegates to the injected artifact mapper, passing the task and the JSON along with it.
 */
namespace Prirenor.Metadata.Adapter.Process.Mappers.Task
{
    using Catalog = Prirenor.Metadata.Process.Catalog;
    using Common;
    using Artifact;
    using Entities.Relational;

    internal class TaskArtifactMapper : ITaskConcreteMapper
    {
        private readonly IArtifactToRelationalMapper _artifactToRelationalMapper;

        public TaskArtifactMapper(IArtifactToRelationalMapper artifactToRelationalMapper)
        {
            _artifactToRelationalMapper = artifactToRelationalMapper;
        }

        public void Map(TaskRelational taskRelational, Catalog.MetaDataCatalogObject metadataCatalogObject,
            IJsonObject jsonObject)
        {
            // A non-artifact catalog object throws InvalidCastException here, so nothing reaches
            // the delegate.
            var artifactCatalog = (Catalog.ArtifactCatalog) metadataCatalogObject;
            _artifactToRelationalMapper.BuildCatalogObjectToRelational(taskRelational, artifactCatalog, jsonObject);
        }
    }
}
