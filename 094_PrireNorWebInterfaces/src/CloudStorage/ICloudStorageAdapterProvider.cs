namespace PrireNor.Web.Interfaces.CloudStorage
{
    /// <summary>
    /// The adapter returned depends on settings, so callers must not assume a particular backend.
    /// </summary>
    public interface ICloudStorageAdapterProvider
    {
        /// <summary>
        /// Gets a specific blob storage adapter based on settings.
        /// </summary>
        /// <returns>A cloud storage adapter.</returns>
        ICloudStorageAdapter GetAdapter();
    }
}
