using Prirenor.Commons.Clients.RPA.UiPath;

namespace PrireNor.Interop.Rpa.UiPath.Models
{
    /// <summary>
    /// Holds the client and the token it signed in with. Every manager call passes this token.
    /// </summary>
    public class UiPathServiceInstance
    {
        /// <summary>
        /// Gets or sets the authentication token.
        /// </summary>
        public string Token { get; set; }

        /// <summary>
        /// Gets or sets the UiPath service client.
        /// </summary>
        public UiPathService UiPathService { get; set; }
    }
}
