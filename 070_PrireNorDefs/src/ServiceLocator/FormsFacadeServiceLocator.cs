namespace PrireNor.Defs.ServiceLocator
{
    using Prirenor.Injection.ServiceLocator;
    using Prirenor.MD.Services.Forms;

    /// <summary>
    /// Service locator for IFormFacade
    /// </summary>
    public class FormsFacadeServiceLocator : GlobalLazyComponentForLegacyCode<IFormFacade>
    {

    }
}
