using Prirenor.Metadata.Configuration.EnvironmentProxy;
using System.Net;

namespace PrireNor.Interop.Utils
{
    /// <summary>
    /// Interface IProxyUtil
    /// </summary>
    public interface IProxyUtil
    {
        /// <summary>
        /// Gets the web proxy.
        /// </summary>
        /// <returns></returns>
        WebProxy GetWebProxy();

        /// <summary>
        /// Gets the proxy.
        /// </summary>
        /// <returns></returns>
        ProxyObject GetProxy();
    }
}
