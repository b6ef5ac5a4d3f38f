/*
 * Filters artifacts before they are mapped as transitions. Only a JSON object whose artifactType
 * is Association goes on to the sequence flow mapper, which fills the transition relational entity
 * from the artifact catalog object, the JSON and the catalog dictionary.
 */
using Prirenor.Metadata.Adapter.Process.Common;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.Adapter.Process.SequenceFlow;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Process.Catalog;
using System;
using System.Collections.Generic;

namespace Prirenor.Metadata.Adapter.Process.Mappers.Transition
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class ArtifactToRelationalMapper : IArtifactToRelationalMapper
    {
        private ISequenceFlowToRelationalMapper _sequenceFlowToRelationalMapper;

        public ArtifactToRelationalMapper(ISequenceFlowToRelationalMapper sequenceFlowToRelationalMapper)
        {
            _sequenceFlowToRelationalMapper = sequenceFlowToRelationalMapper;
        }

        public void BuildCatalogObjectToRelational(TransitionRelational transitionRelational, MetaDataCatalogObject artifactCatalog, IJsonObject jsonObject, Dictionary<Guid, MetaDataCatalogObject> catalogObjects)
        {
            // The value is compared with == below, so the match is ordinal and case-sensitive:
            // "association" or any other value skips mapping and leaves transitionRelational
            // unchanged.
            var jsonArtifactType = jsonObject.GetPropertyValue<string>("artifactType");

            // Available artifact are Association
            if (jsonArtifactType == "Association")
            {
                _sequenceFlowToRelationalMapper.BuildCatalogObjectToRelational(transitionRelational, artifactCatalog, jsonObject, catalogObjects);
            }
        }
    }
}
