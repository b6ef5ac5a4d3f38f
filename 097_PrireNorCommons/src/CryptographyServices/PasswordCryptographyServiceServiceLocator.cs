using Prirenor.Injection.ServiceLocator;

namespace PrireNor.Commons.CryptographyServices
{
    /// <summary>
    /// Service locator for service PasswordCryptographyService
    /// This is used in legacy code and must not used in new code. 
    /// In new code, request the service using the constructor or asserting with Lazy 
    /// </summary>
    public class PasswordCryptographyServiceServiceLocator : GlobalLazyComponentForLegacyCode<IPasswordCryptographyService>
    {
    }
}
