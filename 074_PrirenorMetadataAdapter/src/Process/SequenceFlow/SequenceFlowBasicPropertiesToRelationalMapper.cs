/*
 * Fills the shared columns of a transition condition from its owning transition. It gives the
 * condition a guid if it lacks one, derives its integer id, and copies the transition id and
 * deployment state. All three condition type mappers call it before setting their own fields.
 */
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;

namespace Prirenor.Metadata.Adapter.Process.SequenceFlow
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.InstancePerDependency)]
    internal class SequenceFlowBasicPropertiesToRelationalMapper : ISequenceFlowBasicPropertiesToRelationalMapper
    {
        private readonly IRelationGuidId _relationGuidId;

        public SequenceFlowBasicPropertiesToRelationalMapper(IRelationGuidId relationGuidId)
        {
            _relationGuidId = relationGuidId;
        }

        public void Map(TransitionRelational transitionRelational, TransitionConditionRelational transitionConditionRelational)
        {
            // An existing guid is kept, so a condition that is mapped again keeps its identity.
            // Only an empty guid gets a fresh random one.
            if (transitionConditionRelational.guidTransitionCondition == System.Guid.Empty)
            {
                transitionConditionRelational.guidTransitionCondition = System.Guid.NewGuid();
            }

            transitionConditionRelational.idTransitionCondition = _relationGuidId.GetId(transitionConditionRelational.guidTransitionCondition, TableType.TransitionCondition);
            transitionConditionRelational.tcName = string.Empty;
            // The transition's idTransition must already be set, as SequenceFlowBasicInfoMapper
            // does. The condition mappers also rely on this value to find this condition again on
            // later runs.
            transitionConditionRelational.idTransition = transitionRelational.idTransition;
            transitionConditionRelational.dplyTransitionCondition = transitionRelational.dplyTransition;
        }
    }
}
