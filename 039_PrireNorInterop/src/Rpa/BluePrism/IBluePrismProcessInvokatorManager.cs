using Prirenor.Metadata.RPA.BluePrism;
using System.Net;

namespace PrireNor.Interop.Rpa.BluePrism
{
    /// <summary>
    /// Interface IBluePrismProcessInvokatorManager
    /// </summary>
    public interface IBluePrismProcessInvokatorManager
    {
        /// <summary>
        /// Invokes the specified blue prism connection.
        /// </summary>
        /// <param name="bluePrismConnection">The blue prism connection.</param>
        /// <param name="body">The body.</param>
        /// <param name="process">The process.</param>
        /// <param name="webProxy">The web proxy</param>
        /// <returns></returns>
        string Invoke(BluePrismConnection bluePrismConnection, string body, string process, WebProxy webProxy);
    }
}
