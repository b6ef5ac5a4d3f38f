/*
 * Gives static access to the resolved IValidatorFormat through the inherited lazy service-locator
 * base, adding no members.
 */
using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Render.JQuery.Validations.Format
{
	public class ValidatorFormatServiceLocator : ServiceLocator.GlobalLazyComponentForLegacyCode<IValidatorFormat>
	{
	}
}
