namespace Prirenor.Settings
{
    /// <summary>
    /// Contract for reading one setting by key from a single source.
    /// </summary>
    public interface ISettingsReader
    {
        /// <summary>
        /// Retrieves a settings values
        /// </summary>
        /// <param name="key">Setting key</param>
        /// <returns>Setting value</returns>        
        string GetSetting(string key);
    }
}
