/*
 * Empty subclass of GlobalLazyComponentForLegacyCode for IPgpEncryptDecrypt; all its members are
 * inherited.
 */
using Prirenor.Injection.ServiceLocator;

namespace PrireNor.Web.Interfaces.Rest.Licenses
{
    public class PgpEncryptDecryptServiceLocator :GlobalLazyComponentForLegacyCode<IPgpEncryptDecrypt>
    {
    }
}
