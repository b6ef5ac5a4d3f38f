using PrireNor.OAuth2.Model;

namespace PrireNor.OAuth2.DA.Provisioning
{
    /// <summary>
    /// Interface that represents the operations that should de implement the different 
    /// strategies to read native applications configuration
    /// </summary>
    public interface IWebConfigLoader
    {
        /// <summary>
        /// Supplies the OAuth2ServerApp with configuration
        /// </summary>
        OAuth2ServerApp Supply(OAuth2ServerApp application);
    }
}
