/*
 * Binds the legacy global-component base to IEncryptionService, adding no members.
 */
using Prirenor.Injection.ServiceLocator;

namespace PrireNor.Commons.Encrypt
{
    public class EncryptionServiceLocator : GlobalLazyComponentForLegacyCode<IEncryptionService> { }
}
