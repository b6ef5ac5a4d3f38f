using Prirenor.Injection.Factories;
using PrireNor.Web.Interfaces.CloudStorage;

namespace PrireNor.Web.Services.Rest.CloudStorageAdapter
{
    /// <summary>
    /// Gives the cloud storage adapter of a storage type.
    /// </summary>
    public interface ICloudStorageFactory : IFactory<CloudStorageTypes, ICloudStorageAdapter>
    {
    }
}
