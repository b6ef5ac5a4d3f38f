using Prirenor.Injection.Factories;
using PrireNor.Authentication.Authenticator.MFA.Model;

namespace PrireNor.Authentication.Authenticator.MFA.Providers.Email
{
    /// <summary>
    /// Gives the e-mail sender of an e-mail provider type (see EmailSubTypesFactory).
    /// </summary>
    public interface IEmailSubTypesFactory : IFactory<EmailTypes, IMFAEmailVerify>
    {
    }
}
