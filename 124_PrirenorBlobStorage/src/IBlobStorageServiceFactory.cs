using Prirenor.Injection.Factories;

namespace Prirenor.BlobStorage
{
    /// <summary>
    /// Builds the blob store of a kind; the assisted fields set the store's settings by name
    /// (ConnectionString, ContainerName, ParallelThreads, BlockSizeInBytes, RetryPolicyConfiguration).
    /// </summary>
    public interface IBlobStorageServiceFactory : IFactory<BlobStorageTypes, IBlobStorageService>
    {
    }
}
