namespace Prirenor.Web.RestServices.Framework.GenericRestHandler.Models
{
    using System.Web;

    /// <summary>
    /// Model de request HTTP que contiene el context de la misma
    /// </summary>
    public interface ICustomHttpRequestModel
    {
        /// <summary>
        /// HttpContext de la llamada HTTP
        /// </summary>
        HttpContext FullHttpContext { get; }
    }
}
