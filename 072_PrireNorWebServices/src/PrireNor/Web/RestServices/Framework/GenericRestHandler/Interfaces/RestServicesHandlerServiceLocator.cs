namespace Prirenor.Web.RestServices.Framework.GenericRestHandler.Interfaces
{
    using Injection.ServiceLocator;
    
    /// <summary>
    /// Locator for using the current IRestHandler configured object implementation.
    /// </summary>
    public class RestServicesHandlerServiceLocator : GlobalLazyComponentForLegacyCode<IRestServicesHandler>
    {
    }
}
