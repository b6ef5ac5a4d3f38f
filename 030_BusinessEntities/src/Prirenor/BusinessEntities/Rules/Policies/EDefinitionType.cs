/*
 * Constant or XPath definition kinds, numbered from one, so zero names neither.
 */
namespace Prirenor.BusinessEntities.Rules.Policies
{
	public enum EDefinitionType
	{
		Constant = 1,
		XPath = 2
	}
}
