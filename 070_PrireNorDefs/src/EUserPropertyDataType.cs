/*
 * Data types a user property can hold: number, string or date-time.
 */
namespace PrireNor.Defs
{
	public enum EUserPropertyDataType
	{
		Number = 1,
		String = 2,
        DateTime = 3
	}
}
