using Prirenor.Injection.ServiceLocator;

namespace Prirenor.Interfaces.PrirenorHelp
{
    /// <summary>
    /// Prirenor Help service locator
    /// </summary>
    public class PrirenorHelpServiceLocator: GlobalLazyComponentForLegacyCode<IPrirenorHelp>
    {
    }
}
