namespace Prirenor.Metadata.Settings
{
    /// <summary>
    /// Reads a product setting by its key.
    /// </summary>
    public interface ISettingsFactory
    {
        string GetSetting(string key);
    }
}
