using Prirenor.Injection.Attributes;
using Prirenor.Injection.Registration;
using PrireNor.Saml2.DA;
using PrireNor.Saml2.Errors;

namespace PrireNor.Saml2.Module
{
    /// <summary>
    /// Registers the SAML2 services: the session store and the error responses.
    /// </summary>
    public class Saml2Module : IModule
    {
        public void Configure(IBinder binder)
        {
            binder.RegisterType<IAssertionSessionHandlerDataAccess, AssertionSessionHandlerDataAccess>(LifetimeScopeType.Singleton);
            binder.RegisterType<ISaml2ErrorResponse, Saml2ErrorResponse>(LifetimeScopeType.Singleton);
        }
    }
}
