/*
 * Elements that resolve to decimals and may also be read as booleans.
 */
namespace Prirenor.Expression.Interface 
{
	public interface INumericElement
    {
        decimal ResolveNumeric();
        bool IsNumeric();
        bool ResolveBoolean();
        bool MayBeBoolean();
    }
}
