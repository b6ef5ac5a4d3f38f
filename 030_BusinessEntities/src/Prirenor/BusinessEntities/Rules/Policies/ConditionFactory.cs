/*
 * Builds a condition object from a condition type: OneParameter gives a OneParameterConditionVO.
 */
using Prirenor.BusinessEntities.Rules.Policies.Interfaces;

namespace Prirenor.BusinessEntities.Rules.Policies
{
    public class ConditionFactory
    {
        public static IConditionVO createCondition(EConditionType conditionType)
        {
            switch (conditionType)
            {
                case EConditionType.OneParameter:
                    {
                        return new OneParameterConditionVO();
                    }
                // Every type without its own case falls here and gets a NormalConditionVO.
                default:
                    {
                        return new NormalConditionVO();
                    }
            }
        }
    }
}
