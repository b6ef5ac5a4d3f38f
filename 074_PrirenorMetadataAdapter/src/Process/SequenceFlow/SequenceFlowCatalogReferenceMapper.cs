/*
 * Resolves a named task reference in a JSON object to the task's integer id. It returns null when
 * the reference is absent.
 */
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Metadata.Adapter.Process.Common;

namespace Prirenor.Metadata.Adapter.Process.SequenceFlow
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.InstancePerDependency)]
    internal class SequenceFlowCatalogReferenceMapper : ISequenceFlowCatalogReferenceMapper
    {
        private readonly IReferenceMapper _referenceMapper;
        private readonly IRelationGuidId _relationGuidId;

        public SequenceFlowCatalogReferenceMapper(IRelationGuidId relationGuidId, IReferenceMapper referenceMapper)
        {
            _relationGuidId = relationGuidId;
            _referenceMapper = referenceMapper;
        }

        public int? GetTaskId(IJsonObject jsonObject, string referenceName)
        {
            var reference = _referenceMapper.GetReferenceGuid(jsonObject, referenceName);
            // A missing reference short-circuits to null instead of calling GetId. Otherwise the
            // guid is mapped through the Task table.
            return reference == null
                ? (int?)null
                : _relationGuidId.GetId(reference.Value, TableType.Task);
        }
    }
}
