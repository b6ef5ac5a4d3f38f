using Prirenor.Injection.Factories;
using PrireNor.Authentication.Authenticator.MFA.Model;

namespace PrireNor.Authentication.Authenticator.MFA.Providers.SMS
{
    /// <summary>
    /// Gives the SMS sender of an SMS provider type (see SMSSubTypesFactory).
    /// </summary>
    public interface ISMSSubTypesFactory : IFactory<SMSTypes, IMFASMSVerify>
    {
    }
}
