/*
 * Fills a transition row from a sequence flow's catalog entry and its JSON. Identity, name,
 * deployment state and parent workflow come from the catalog object. Display name, description and
 * the target task come from the JSON. Every integer key is obtained from IRelationGuidId by
 * pairing a guid with a table type, so the same guid always resolves through the same table.
 */
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Metadata.Adapter.Process.Common;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.Process.Catalog;

namespace Prirenor.Metadata.Adapter.Process.SequenceFlow
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.InstancePerDependency)]
    internal class SequenceFlowBasicInfoMapper : ISequenceFlowBasicInfoMapper
    {
        private readonly IRelationGuidId _relationGuidId;
        private readonly ISequenceFlowCatalogReferenceMapper _sequenceFlowCatalogReferenceMapper;

        public SequenceFlowBasicInfoMapper(ISequenceFlowCatalogReferenceMapper sequenceFlowCatalogReferenceMapper, IRelationGuidId relationGuidId)
        {
            _sequenceFlowCatalogReferenceMapper = sequenceFlowCatalogReferenceMapper;
            _relationGuidId = relationGuidId;
        }

        public void BuildCatalogObjectToRelational(MetaDataCatalogObject transitionCatalog, IJsonObject transitionJsonObject, TransitionRelational transitionRelational)
        {
            transitionRelational.idTransition = _relationGuidId.GetId(transitionCatalog.Id.Value, TableType.Transition);
            transitionRelational.trName = transitionCatalog.CatalogName;
            transitionRelational.trDisplayName = transitionJsonObject.GetPropertyValue<string>("displayName");
            transitionRelational.trDescription = transitionJsonObject.GetPropertyValue<string>("description");
            transitionRelational.guidTransition = transitionCatalog.Id.Value;
            // GetValueOrDefault gives the type's default state when the catalog object carries no
            // metadata state.
            transitionRelational.dplyTransition = transitionCatalog.MetadataState.GetValueOrDefault();
            // Stays null when the JSON has no resolvable "targetRef" reference, because GetTaskId
            // returns null in that case.
            transitionRelational.idTaskTo = _sequenceFlowCatalogReferenceMapper.GetTaskId(transitionJsonObject, "targetRef");
            // The catalog parent id is resolved against the Workflow table, so the flow's parent
            // has to be a workflow that IRelationGuidId can map.
            transitionRelational.idWorkflow = _relationGuidId.GetId(transitionCatalog.ParentId.Value, TableType.Workflow);
        }
    }
}
