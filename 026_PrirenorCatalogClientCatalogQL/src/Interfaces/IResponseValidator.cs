namespace Prirenor.Catalog.Client.CatalogQL
{
    /// <summary>
    /// Checks a JSON reply of the catalog REST API and throws when it reports an error.
    /// </summary>
    public interface IResponseValidator
    {
        void ValidateResponse(string jsonResult);
    }
}
