using Prirenor.Injection.Factories;

namespace PrireNor.Authentication.SessionValidationMethod
{
    /// <summary>
    /// Gives the session validation method of a validation method type (see SessionValidationMethodFactory).
    /// </summary>
    public interface ISessionValidationMethodFactory : IFactory<SessionValidationMethodType, ISessionValidationMethod>
    {
    }
}
