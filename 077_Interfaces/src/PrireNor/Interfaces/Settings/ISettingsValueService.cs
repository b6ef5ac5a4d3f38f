namespace Prirenor.Interfaces.Settings
{
    /// <summary>
    /// Defines functionality for retrieve formatted values from bizagioffice project
    /// </summary>
    public interface ISettingsValueService
    {
        /// <summary>
        /// Return a value withouth validate the type with an option default value
        /// </summary>
        /// <typeparam name="T">Expected type value</typeparam>
        /// <param name="key">Value key to find</param>
        /// <param name="defaultValue">Default value expected</param>
        T GetValidValue<T>(string key, T defaultValue = default(T));

        /// <summary>
        /// Return a value depending of the type expected and an option default value
        /// </summary>
        /// <typeparam name="T">Expected type value</typeparam>
        /// <param name="key">Value key to find</param>
        /// <param name="defaultValue">Default value expected</param>
        T GetSettingValue<T>(string key, T defaultValue = default);
    }
}
