namespace PrireNor.Defs.BL
{
    /// <summary>
    /// Gives access to the application settings
    /// </summary>
    public interface IBLApplicationSettings
    {
        /// <summary>
        /// Reads a setting by its key. For a fallback value, use the overload that takes a default.
        /// </summary>
        string GetAppSetting(string key);

        /// <summary>
        /// Returns the value of an application setting
        /// </summary>
        /// <param name="key">App setting key</param>
        /// <param name="defaultValue">Default value</param>
        string GetAppSetting(string key, string defaultValue);
        
    }
}
