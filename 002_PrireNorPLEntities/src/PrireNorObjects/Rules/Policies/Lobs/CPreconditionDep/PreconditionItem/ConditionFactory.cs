/*
 * Maps a condition type to a new, empty condition item. OneParameter yields a
 * OneParameterConditionItem, while Normal or any other value yields a NormalConditionItem.
 */
using PrireNor.PL.Entities.PrireNorObjects.Rules.Policies.Lobs.CPreconditionDep.PreconditionItem.Interfaces;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Policies.Lobs.CPreconditionDep.PreconditionItem
{
	/// <summary>
	/// class ConditionFactory
    /// </summary>
	public class ConditionFactory
	{
		/// <summary>
		/// Create Condition
		/// </summary>
		/// <param name="conditionType"></param>
		public static IConditionItem createCondition(EConditionType conditionType)
		{
			switch (conditionType)
			{
				case EConditionType.OneParameter:
					return new OneParameterConditionItem();
				
				case EConditionType.Normal:
				// An unrecognised enum value falls back to the normal item instead of failing.
				default:
					return new NormalConditionItem();
			}
		}
	}
}
