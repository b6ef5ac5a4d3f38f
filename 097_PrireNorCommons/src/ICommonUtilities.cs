namespace PrireNor.Commons
{
    /// <summary>
    /// Interface that defines some useful methods to do common tasks
    /// </summary>
    public interface ICommonUtilities
    {
        /// <summary>
        /// Provides information about the Initialization is done using a Xpress Technology Provider
        /// </summary>
        /// <returns>True if the using Xpress; false o.w</returns>
        bool IsPrirenorXpress();


        /// <summary>
        /// Provide the local IP address
        /// </summary>
        /// <returns>Returns the local IP address or Empty String if not is acquired</returns>
        string GetLocalIPAddress();

        /// <summary>
        /// Provide the MAC address for the local network adapter.
        /// </summary>
        /// <returns>Returns the MAC address or Empty String if not is acquired</returns>
        string GetMACAddress();

        /// <summary>
        /// Provide the %AppData% Folder
        /// </summary>
        /// <returns>Retursn the %AppData% Folder or empty string if is not acquired</returns>
        string GetPrirenorAppDataFolder();

        bool IsDebugConfiguration();
    }
}
