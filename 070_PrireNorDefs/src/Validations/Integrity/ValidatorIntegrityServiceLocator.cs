/*
 * Exposes IIntegrityServiceValidator through the lazy global component base for legacy callers.
 */
using Prirenor.Injection.ServiceLocator;

namespace PrireNor.Defs.Validations.Integrity
{
    public class ValidatorIntegrityServiceLocator : GlobalLazyComponentForLegacyCode<IIntegrityServiceValidator> { }
}
