namespace Prirenor.Settings
{
    /// <summary>
    /// Enum that define from where we can read settings
    /// </summary>
    public enum EAppSettingsSource
    {
        /// <summary>
        /// Values start at 1, so a default zero matches no source.
        /// </summary>
        AppConfigFile = 1,
        PreferencesFile = 2,
        Registry = 3,
        CommandLine = 4,
        HashTable = 5,
        None = 6
    }
}
