/*
 * Exposes IUrlServiceValidatior through the lazy global component base for legacy callers.
 */
using Prirenor.Injection.ServiceLocator;

namespace PrireNor.Defs.Validations.Url
{
    public class ValidatiorUrlServiceLocator : GlobalLazyComponentForLegacyCode<IUrlServiceValidatior> { }
}
