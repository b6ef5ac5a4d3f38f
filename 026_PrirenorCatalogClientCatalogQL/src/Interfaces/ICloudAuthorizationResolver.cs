using Prirenor.Cloud.Catalog.Client;

namespace Prirenor.Catalog.Client.CatalogQL
{
    /// <summary>
    /// Renews the access token of a catalog client configuration after an unauthorized reply.
    /// </summary>
    public interface ICloudAuthorizationResolver
    {
        bool HandleAuthorizationIssue(CatalogClientConfiguration configuration);
    }
}
