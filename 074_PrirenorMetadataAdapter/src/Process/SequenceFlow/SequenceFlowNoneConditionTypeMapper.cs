/*
 * Maps a sequence flow that has no condition. It reuses or creates the transition's condition row
 * and fills the shared columns. It then stores the row as a non-else branch bound to the system
 * "True" rule, so the flow is always taken. Unlike the expression mapper, this one never looks at
 * the JSON.
 */
using System.Linq;
using Prirenor.Metadata.Adapter.Process.Common;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.Process.Catalog;
using Prirenor.Metadata.BusinessRules.Rules;

namespace Prirenor.Metadata.Adapter.Process.SequenceFlow
{
    internal class SequenceFlowNoneConditionTypeMapper : ISequenceFlowConditionTypeMapper
    {
        private readonly ISequenceFlowBasicPropertiesToRelationalMapper _sequenceFlowBasicPropertiesToRelationalMapper;

        public SequenceFlowNoneConditionTypeMapper(ISequenceFlowBasicPropertiesToRelationalMapper sequenceFlowBasicPropertiesToRelationalMapper)
        {
            _sequenceFlowBasicPropertiesToRelationalMapper = sequenceFlowBasicPropertiesToRelationalMapper;
        }

        public void BuildCatalogObjectToRelational(TransitionRelational transitionRelational, MetaDataCatalogObject flowElementCatalog, IJsonObject jsonObject)
        {
            // The row is matched by idTransition, which Map writes. On the first run nothing
            // matches, and the new row is added to the transition's collection.
            var transitionCondition = transitionRelational.TransitionConditions.FirstOrDefault(t => t.idTransition == transitionRelational.idTransition);

            if (transitionCondition == null)
            {
                transitionCondition = new TransitionConditionRelational();
                transitionRelational.TransitionConditions.Add(transitionCondition);
            }

            _sequenceFlowBasicPropertiesToRelationalMapper.Map(transitionRelational, transitionCondition);
            if (transitionRelational.idTaskFrom != null)
            {
                transitionCondition.idTask = transitionRelational.idTaskFrom.Value;
            }

            transitionCondition.isElse = false;
            // Any rule guid on a reused row is replaced with the system "True" rule.
            transitionCondition.guidRule = SystemRuleManager.Get("True").RuleGuid;
        }
    }
}
