using Prirenor.Injection.Factories;
using PrireNor.Authentication.Authenticator.MFA.Model;

namespace PrireNor.Authentication.Authenticator.MFA.Providers
{
    /// <summary>
    /// Gives the MFA provider of an MFA type (see MFAProviderTypesFactory).
    /// </summary>
    public interface IMFAProviderTypesFactory : IFactory<MFATypes, IMFAProviderTypes>
    {
    }
}
