/*
 * Handles the Artifact key of the transition mapper factory by narrowing the catalog object to
 * ArtifactCatalog and delegating to the artifact-to-relational mapper, which decides whether the
 * artifact is mapped at all.
 */
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.Process.Catalog;
using System;
using System.Collections.Generic;
using Prirenor.Metadata.Adapter.Process.Common;

namespace Prirenor.Metadata.Adapter.Process.Mappers.Transition
{
    internal class TransitionArtifactMapper : ITransitionConcreteMapper
    {
        private readonly IArtifactToRelationalMapper _artifactToRelationalMapper;

        public TransitionArtifactMapper(IArtifactToRelationalMapper artifactToRelationalMapper)
        {
            _artifactToRelationalMapper = artifactToRelationalMapper;
        }

        public void Map(TransitionRelational transitionRelational, MetaDataCatalogObject metadataCatalogObject, Dictionary<Guid, MetaDataCatalogObject> processesCatalogObjects, IJsonObject jsonObject)
        {
            // The explicit cast throws InvalidCastException if the factory key and the runtime
            // catalog type disagree, and the catalog dictionary moves to the last argument in the
            // next call.
            var artifactCatalog = (ArtifactCatalog)metadataCatalogObject;

            _artifactToRelationalMapper.BuildCatalogObjectToRelational(transitionRelational, artifactCatalog, jsonObject, processesCatalogObjects);
        }
    }
}
