#region

#endregion

namespace Prirenor.Interfaces.Licensing
{
    /// <summary>
    /// Interface implemented by any class responsable for manage licensing for cluster environment.
    /// </summary>
    public interface IClusterLicensingHelper
    {
        /// <summary>
        /// Verify if master and nodes are defined.
        /// </summary>
        /// <returns></returns>
        bool IsFarmNodesDefined();

        /// <summary>
        /// Return the Master node license key.
        /// </summary>
        /// <returns></returns>
        string GetMasterNodeLicensekey();

        /// <summary>
        /// Gets the MAC
        /// </summary>
        /// <param name="nodeIdentifier">Node Id</param>
        string GetNodeMAC(string nodeIdentifier);

        /// <summary>
        /// Checks if two MAC are differents
        /// </summary>
        /// <param name="nodeMAC">Node MAC</param>
        /// <param name="machineMAC">Machine MAC</param>
        bool AreMACDifferents(string nodeMAC, string machineMAC);

        /// <summary>
        /// Checks if key is encrypted
        /// </summary>
        /// <param name="key">Key to check</param>
        bool IsEncrypted(string key);

        /// <summary>
        /// Descrypts a MAC address
        /// </summary>
        /// <param name="currentNodeMac">Encrypted MAC address</param>
        string DecryptString(string currentNodeMac);
    }
}
