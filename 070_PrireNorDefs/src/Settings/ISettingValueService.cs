namespace PrireNor.Defs.Settings
{
    public interface ISettingValueService
    {
        /// <summary>
        /// Gets a configuration setting containing a list of valid values 
        /// and verifies if the stored value is in this list;
        /// otherwise returns the default value.
        /// </summary>
        /// <typeparam name="T">Expected return type</typeparam>
        /// <param name="key">Setting key</param>
        /// <param name="defaultValue">Setting default value</param>
        /// <returns>The setting value if is valid, otherwise the default value</returns>
        T GetValidValue<T>(string key, T defaultValue = default);

        /// <summary>
        /// Gets a configuration setting
        /// </summary>
        /// <typeparam name="T">Expected return type</typeparam>
        /// <param name="key">Setting key</param>
        /// <param name="defaultValue">Setting default value</param>
        /// <returns>The setting value if is valid, otherwise the default value</returns>
        T GetSettingValue<T>(string key, T defaultValue = default);
    }
}
