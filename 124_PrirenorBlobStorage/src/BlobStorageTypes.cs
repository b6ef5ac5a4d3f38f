namespace Prirenor.BlobStorage
{
    /// <summary>
    /// The kinds of blob store the factory builds.
    /// </summary>
    public enum BlobStorageTypes
    {
        AzureFileStorage
    }
}
