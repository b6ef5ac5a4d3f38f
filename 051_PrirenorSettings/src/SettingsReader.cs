namespace Prirenor.Settings
{
    using Prirenor.Injection.Attributes;

    /// <summary>
    ///   Proporciona acceso a las propiedades de configuración
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    public class SettingsReader : ISettingsReader
    {
        public string GetSetting(string key)
        {
            // Every instance reads the same static factory settings, so a reader keeps no state of
            // its own.
            return CSettingsFactory.Settings[key];
        }
    }
}
