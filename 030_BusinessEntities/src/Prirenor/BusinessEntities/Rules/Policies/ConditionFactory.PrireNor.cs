using PrireNor.BusinessEntities.Rules.Policies.Interfaces;

namespace PrireNor.BusinessEntities.Rules.Policies
{
    /// <summary>
    /// Creates ConditionVO(s) instances
    /// </summary>
    public class ConditionFactory
    {
        #region Public members

        /// <summary>
        /// Creates a condition instance of the given condition type
        /// </summary>
        public static IConditionVO createCondition(EConditionType conditionType)
        {            
            switch (conditionType)
            {
                case EConditionType.OneParameter:
                    // Any other condition type, including unknown values, gets a normal condition.
                    return new OneParameterConditionVO();
                default:
                    return new NormalConditionVO();
            }
        }
        #endregion
    }
}
