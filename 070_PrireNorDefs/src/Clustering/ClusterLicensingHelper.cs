using Prirenor.BusinessEntities.Clustering;
using Prirenor.Injection.Attributes;
using Prirenor.Interfaces.Licensing;
using Prirenor.Settings;

namespace PrireNor.Defs.Clustering
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class ClusterLicensingHelper : IClusterLicensingHelper
    {
        /// <summary>
        /// Check whether farm nodes list exists in DB or not
        /// </summary>
        /// <returns>True if the farm nodes list is not empty</returns>
        public bool IsFarmNodesDefined()
        {
            return FarmNodesManager.Manager.FarmNodesDefined;
        }

        /// <summary>
        /// Gets the master node license key
        /// </summary>
        /// <returns>The license key of the master node</returns>
        public string GetMasterNodeLicensekey()
        {
            var node = FarmNodesManager.Manager.GetMasterNode();
            // An empty string, not null, when there is no master node.
            return node != null ? node.LicenseKey : string.Empty;
        }

        /// <summary>
        /// Gets the MAC of a specific node
        /// </summary>
        /// <returns>The cluster key (MAC) of the node</returns>
        /// <param name="nodeIdentifier">The node identifier to search for</param>
        public string GetNodeMAC(string nodeIdentifier)
        {
            var node = FarmNodesManager.Manager.GetNode(nodeIdentifier);
            // An empty string when the identifier matches no node.
            return node != null ? node.ClusterKey : string.Empty;
        }

        /// <summary>
        /// Compares two mac addresses
        /// </summary>
        /// <returns>True if they are different</returns>
        /// <param name="nodeMAC">Node mac address</param>
        /// <param name="machineMAC">System mac address</param>
        public bool AreMACDifferents(string nodeMAC, string machineMAC)
        {
            return CAppSettings.IsEncrypted(nodeMAC)
                    ? string.Compare(CAppSettings.DecryptString(nodeMAC), machineMAC, true) != 0
                    : true;
        }    
        /// <summary>
        /// Check whether the key is encrypted
        /// </summary>
        /// <returns>True if the key is encrypted</returns>
        /// <param name="key">The key to check</param>
        public bool IsEncrypted(string key)
        {
            return CAppSettings.IsEncrypted(key);
        }

        /// <summary>
        /// Returns the decryption of de key
        /// </summary>
        /// <returns>The decrypted key</returns>
        /// <param name="currentNodeMac">The encrypted key</param>
        public string DecryptString(string currentNodeMac)
        {
            return CAppSettings.DecryptString(currentNodeMac);
        }

    }
}
