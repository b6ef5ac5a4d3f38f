/*
 * Maps a sequence flow whose condition is an expression. It reuses or creates the transition's
 * condition row, fills the shared columns, and marks the row as a non-else branch. It then sets
 * the rule guid from the "conditionRule" reference under the JSON "runtime" object. When no rule
 * guid ends up on the row, the system "True" rule is used, so the row always has a rule after this
 * method.
 */
using System.Linq;
using Prirenor.Metadata.Adapter.Process.Common;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.Process.Catalog;
using Prirenor.Metadata.BusinessRules.Rules;

namespace Prirenor.Metadata.Adapter.Process.SequenceFlow
{
    internal class SequenceFlowExpressionConditionTypeMapper : ISequenceFlowConditionTypeMapper
    {
        private readonly ISequenceFlowBasicPropertiesToRelationalMapper _sequenceFlowBasicPropertiesToRelationalMapper;
        private readonly IReferenceMapper _referenceMapper;

        public SequenceFlowExpressionConditionTypeMapper
        (
            ISequenceFlowBasicPropertiesToRelationalMapper sequenceFlowBasicPropertiesToRelationalMapper,
            IReferenceMapper referenceMapper
        )
        {
            _sequenceFlowBasicPropertiesToRelationalMapper = sequenceFlowBasicPropertiesToRelationalMapper;
            _referenceMapper = referenceMapper;
        }

        public void BuildCatalogObjectToRelational(TransitionRelational transitionRelational, MetaDataCatalogObject flowElementCatalog, IJsonObject jsonObject)
        {
            var transitionCondition = transitionRelational.TransitionConditions.FirstOrDefault(t => t.idTransition == transitionRelational.idTransition);
            
            if (transitionCondition == null)
            {
                transitionCondition = new TransitionConditionRelational();
                transitionRelational.TransitionConditions.Add(transitionCondition);
            }
            
            _sequenceFlowBasicPropertiesToRelationalMapper.Map(transitionRelational, transitionCondition);
            transitionCondition.isElse = false;

            // "runtime" is optional. When it is missing the reference lookup is skipped, and the
            // row keeps any guidRule it already had from an earlier mapping.
            var runtime = jsonObject.GetObjectProperty("runtime");

            if (runtime != null)
            {
                transitionCondition.guidRule = _referenceMapper.GetReferenceGuid(runtime, "conditionRule");
            }
            
            // This fallback runs after the reference lookup. It covers both a missing runtime
            // object and a runtime without a resolvable "conditionRule".
            if (transitionCondition.guidRule == null)
            {
                transitionCondition.guidRule = SystemRuleManager.Get("True").RuleGuid;
            }

            // This is set only when the transition already knows its source task. Otherwise the
            // row's previous idTask stays.
            if (transitionRelational.idTaskFrom != null)
            {
                transitionCondition.idTask = transitionRelational.idTaskFrom.Value;
            }
        }
    }
}
