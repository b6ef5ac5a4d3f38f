using Prirenor.Catalog.Entities;

namespace Prirenor.Catalog.Client.CatalogQL
{
    /// <summary>
    /// Sends one HTTP request and returns the status code and body; failures come back as a response.
    /// </summary>
    public interface IWebRequestUtil
    {
        ResponseObject ExecuteRequest(RequestParameters requestParameters);
    }
}
