/*
 * Declares a parameterless component typed to IOptionsManager; all resolution behavior comes from
 * the generic GlobalLazyComponentForLegacyCode base class.
 */
using Prirenor.Injection.ServiceLocator;

namespace PrireNor.Authentication.Options
{
    /// <summary>
    /// This class is used to obtain the option manager through the service locator factory
    /// </summary>
    public class OptionManagerServiceLocator : GlobalLazyComponentForLegacyCode<IOptionsManager>
    {
        public OptionManagerServiceLocator()
        {
        }
    }
}
