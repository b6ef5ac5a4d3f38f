namespace PrireNor.Defs
{
    /// <summary>
    /// Delegado de autenticación a nivel de negocio
    /// </summary>
    public class AutorizationServiceLocator : Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IBLAuthorization>
    {
    }
}
