namespace PrireNor.Defs.ServiceLocator
{
    using Prirenor.Injection.ServiceLocator;
    using Prirenor.Metadata.Forms;

    /// <summary>
    /// Service locator for IFormFacade
    /// </summary>
    public class FormsFacadeServiceLocator : GlobalLazyComponentForLegacyCode<IFormFacade>
    {

    }
}
