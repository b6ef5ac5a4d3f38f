/*
 * Exposes the IKeyGenerator component through GlobalLazyComponentForLegacyCode and adds no members
 * of its own.
 */
using Prirenor.Injection.ServiceLocator;
using Prirenor.Interfaces.Persistence;

namespace Prirenor.Persistence.KeyGenerator
{
    public class KeyGeneratorServiceLocator : GlobalLazyComponentForLegacyCode<Prirenor.Interfaces.Persistence.IKeyGenerator>
    {

    }
}
