using Prirenor.Injection.ServiceLocator;

namespace PrireNor.Configuration
{
    /// <summary>
    /// Provides access to the server configuration Manager
    /// </summary>
    public class ConfigurationServiceLocator : GlobalLazyComponentForLegacyCode<IConfigurationManager>
    {   
    }
}
