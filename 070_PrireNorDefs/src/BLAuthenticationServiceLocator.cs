using Prirenor.DA.Defs;
namespace PrireNor.Defs
{
    /// <summary>
    /// Delegado de autenticación a nivel de negocio
    /// </summary>
    public class BLAuthenticationServiceLocator : Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IBLAuthentication>
    {
    }
}
