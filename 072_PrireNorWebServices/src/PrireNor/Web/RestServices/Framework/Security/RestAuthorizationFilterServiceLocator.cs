namespace Prirenor.Web.RestServices.Framework.Security
{
    using Prirenor.Injection.ServiceLocator;
    
    /// <summary>
    /// Locator for using the current IRestAuthorizationFilter configured object implementation.
    /// </summary>
    public class RestAuthorizationFilterServiceLocator : GlobalLazyComponentForLegacyCode<IRestAuthorizationFilter>
    {
    }
}
