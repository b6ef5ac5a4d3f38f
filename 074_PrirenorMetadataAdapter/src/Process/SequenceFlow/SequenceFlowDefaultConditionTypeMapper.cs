/*
 * Maps a default, or "else", sequence flow condition. It finds or creates the transition's
 * condition row and fills the shared columns through the basic-properties mapper. It then marks
 * the row as the else branch and gives it no rule.
 */
using System.Linq;
using Prirenor.Metadata.Adapter.Process.Common;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.Process.Catalog;

namespace Prirenor.Metadata.Adapter.Process.SequenceFlow
{
    internal class SequenceFlowDefaultConditionTypeMapper : ISequenceFlowConditionTypeMapper
    {
        private readonly ISequenceFlowBasicPropertiesToRelationalMapper _sequenceFlowBasicPropertiesToRelationalMapper;

        public SequenceFlowDefaultConditionTypeMapper(ISequenceFlowBasicPropertiesToRelationalMapper sequenceFlowBasicPropertiesToRelationalMapper)
        {
            _sequenceFlowBasicPropertiesToRelationalMapper = sequenceFlowBasicPropertiesToRelationalMapper;
        }

        public void BuildCatalogObjectToRelational(TransitionRelational transitionRelational, MetaDataCatalogObject flowElementCatalog, IJsonObject jsonObject)
        {
            // The lookup matches on idTransition. A row added on an earlier run is found again
            // only after Map has copied the transition id into it. A new row is added first and
            // matched on later runs.
            var transitionCondition = transitionRelational.TransitionConditions.FirstOrDefault(t => t.idTransition == transitionRelational.idTransition);

            if (transitionCondition == null)
            {
                transitionCondition = new TransitionConditionRelational();
                transitionRelational.TransitionConditions.Add(transitionCondition);
            }

            _sequenceFlowBasicPropertiesToRelationalMapper.Map(transitionRelational, transitionCondition);
            if (transitionRelational.idTaskFrom != null)
            {
                // The source task is copied only when known. With a null idTaskFrom the row keeps
                // whatever idTask it already had.
                transitionCondition.idTask = transitionRelational.idTaskFrom.Value;
            }

            // Else conditions carry no rule, so any rule guid left from an earlier mapping of this
            // row is cleared.
            transitionCondition.isElse = true;
            transitionCondition.guidRule = null;
        }
    }
}
