namespace Prirenor.Catalog.API.V2.metadataSchema
{
    /// <summary>
    /// The advanced options chosen for a deployment or dependency calculation; its callers only
    /// pass it on.
    /// </summary>
    public interface IAdvancedOptions
    {
    }
}
