namespace PrireNor.Web.Services.WCF
{
    /// <summary>
    /// Interface for secure server.
    /// </summary>
    public interface ISecureServer
    {
        /// <summary>
        /// Inits the specified service.
        /// </summary>
        /// <param name="service">The service type.</param>
        void Init(WCFService service);
    }
}
