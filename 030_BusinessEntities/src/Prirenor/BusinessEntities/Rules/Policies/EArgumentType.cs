/*
 * Lists the four kinds of policy argument; the default value zero is Definition.
 */
namespace Prirenor.BusinessEntities.Rules.Policies
{
	public enum EArgumentType
	{
		Definition = 0,
		Function = 1,
		Constant = 2,
		XPath = 3
	}
}
