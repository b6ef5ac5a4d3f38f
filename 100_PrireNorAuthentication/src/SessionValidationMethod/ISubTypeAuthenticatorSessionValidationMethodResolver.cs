using Prirenor.Injection.Factories;
using Prirenor.MD.Services.Forms;

namespace PrireNor.Authentication.SessionValidationMethod
{
    /// <summary>
    /// Gives the session validation method of an authentication sub type (see SubTypeAuthenticatorSessionValidationMethodResolver).
    /// </summary>
    public interface ISubTypeAuthenticatorSessionValidationMethodResolver : IFactory<EAuthenticationSubType, ISessionValidationMethod>
    {
    }
}
