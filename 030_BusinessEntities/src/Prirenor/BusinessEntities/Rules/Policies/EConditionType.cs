/*
 * Two condition kinds, read through IConditionVO.ConditionType; zero names neither member.
 */
namespace Prirenor.BusinessEntities.Rules.Policies
{
	public enum EConditionType
	{
		Normal = 1,
		OneParameter = 2
	}
}
