namespace PrireNor.Web.Services.Rest.Base
{
    /// <summary>
    /// Marks the response information a handler model carries back to its controller.
    /// </summary>
    public interface IResponseInfo
    {
    }
}
