namespace PrireNor.Defs.ServiceLocator
{ 
    using Prirenor.Injection.ServiceLocator;
    using Prirenor.MD.Services.Rendering;

    /// <summary>
    /// Service Locator for the IRenderingFacade
    /// </summary>
    public class RenderingFacadeServiceLocator : GlobalLazyComponentForLegacyCode<IRenderingFacade>
    {
        
    }
}
