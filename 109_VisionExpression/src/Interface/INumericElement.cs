/*
 * Declares an element that resolves to a decimal or a bool, with IsNumeric and MayBeBoolean as
 * companion tests.
 */
namespace Vision.Expression.Interface
{
    public interface INumericElement
	{
		decimal ResolveNumeric();
		bool IsNumeric();

		bool ResolveBoolean();
		bool MayBeBoolean();

	}
}
