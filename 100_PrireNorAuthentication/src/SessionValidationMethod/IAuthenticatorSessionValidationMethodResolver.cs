using Prirenor.Injection.Factories;
using Prirenor.MD.Services.Forms;

namespace PrireNor.Authentication.SessionValidationMethod
{
    /// <summary>
    /// Gives the session validation method of an authentication type (see AuthenticatorSessionValidationMethodResolver).
    /// </summary>
    public interface IAuthenticatorSessionValidationMethodResolver : IFactory<EAuthenticationType, ISessionValidationMethod>
    {
    }
}
