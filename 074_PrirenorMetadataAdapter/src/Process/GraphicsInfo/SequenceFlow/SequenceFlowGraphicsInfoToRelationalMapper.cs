/*
 * Maps a sequence flow's graphics-info JSON onto a TransitionRelational. It copies the source and
 * target port numbers, then hands the same JSON, catalog and transition to the points mapper. The
 * points mapper rebuilds the transition's connector points.
 */
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Adapter.Process.Common;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.Process.Catalog;

namespace Prirenor.Metadata.Adapter.Process.GraphicsInfo.SequenceFlow
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class SequenceFlowGraphicsInfoToRelationalMapper : ISequenceFlowGraphicsInfoToRelationalMapper
    {
        private readonly ISequenceFlowPointsToRelationalMapper _sequenceFlowPointsToRelationalMapper;

        public SequenceFlowGraphicsInfoToRelationalMapper(ISequenceFlowPointsToRelationalMapper sequenceFlowPointsToRelationalMapper)
        {
            _sequenceFlowPointsToRelationalMapper = sequenceFlowPointsToRelationalMapper;
        }

        public void BuildCatalogObjectToRelational(
            TransitionRelational transitionRelational,
            ElementGraphicsInfoCatalog sequenceFlowElementGraphicsInfoCatalog,
            IJsonObject jsonObject)
        {
            // Ports are read as nullable ints, so the transition keeps a null port rather than an
            // assumed one.
            transitionRelational.trStartPort = jsonObject.GetPropertyValue<int?>("sourcePort");
            transitionRelational.trEndPort = jsonObject.GetPropertyValue<int?>("targetPort");

            // The points mapper also records which old points to delete.
            _sequenceFlowPointsToRelationalMapper.BuildRelationalObjects(transitionRelational, sequenceFlowElementGraphicsInfoCatalog, jsonObject);
        }
    }
}
