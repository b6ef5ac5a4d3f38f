namespace Prirenor.Catalog.BackwardCompatibility.Interfaces
{
    /// <summary>
    /// Provides access to appsettings
    /// </summary>
    public interface IAppSettingsProviderService
    {
        /// <summary>
        /// Returns the appsetting value
        /// </summary>
        string GetSetting(string key);
    }
}
