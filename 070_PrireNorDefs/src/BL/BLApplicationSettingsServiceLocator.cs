namespace PrireNor.Defs.BL
{
    using Prirenor.Injection.ServiceLocator;

    /// <summary>
    /// This class provides the factory method for instantiating an object that implements
    /// IBLApplicationSettings.
    /// </summary>
    public class BLApplicationSettingsServiceLocator : GlobalLazyComponentForLegacyCode<IBLApplicationSettings>
    {
    }
}
