using Prirenor.Interfaces.Licensing.Model;

namespace Prirenor.Interfaces.Licensing
{
    /// <summary>
    /// Interface implemented by any class responsable for manage Administration licensing.
    /// </summary>
    public interface ILicensingAdministration
    {

        /// <summary>
        /// Activates a serial and returns the key activation.
        /// </summary>
        /// <param name="key">License key number</param>
        /// <param name="computerName">Computer Name</param>
        /// <param name="macAddress">MAC address</param>
        /// <param name="edition">Edition type</param>
        /// <returns>Response from PRIRENOR library = Key of activation.</returns>
        Response ActivateLicense(string key, string computerName, string macAddress, string edition = "");

        /// <summary>
        /// Updates a serial.
        /// </summary>
        /// <param name="serialKey">License key number</param>
        /// <param name="computerName">Computer Name</param>
        /// <param name="macAddress">MAC address</param>
        Response UpdateLicense(string serialKey, string computerName, string macAddress);

        /// <summary>
        /// Gets true if a serial is valid.
        /// </summary>
        /// <param name="key">License key number</param>
        bool IsKeyValid(string key);

        /// <summary>
        /// Verifies a serial
        /// </summary>
        /// <param name="sKey">Serial</param>
        Response VerifyKey(string sKey);

        /// <summary>
        /// Gets information about the license that is currently active
        /// </summary>
        /// <returns>Active license in JSON format</returns>
        string GetInstalledLicense();

        /// <summary>
        /// Gets the installed serial in database.
        /// </summary>
        /// <returns>serial.</returns>
        string GetInstalledSerial();

        /// <summary>
        /// Retrieves the a license that is available on Internet
        /// </summary>
        /// <param name="computerName">Computer name</param>
        /// <param name="computerId">Computer identifier</param>
        /// <param name="message">If an error occurs, this parameter will hold the error description</param>
        /// <returns>Json license object</returns>
        string GetLicenseFromInternet(string computerName, string computerId, out string message);

        /// <summary>
        /// Retrieves the general license for the cluster
        /// </summary>
        /// <returns>Cluster license in JSON format</returns>
        string GetClusterLicense();

        /// <summary>
        /// Gets information about the active license that can be displayed to the user
        /// </summary>
        /// <param name="licenseJson">License in JSON format</param>
        /// <returns>License to display to the administrator user</returns>
        LicenseInformation GetLicenseDisplayInformation(string licenseJson);

        /// <summary>
        /// Adds a new license to the Prirenor database
        /// </summary>
        /// <param name="message">If an error occurs, this parameter will hold the error description</param>
        /// <param name="key">license key</param>
        bool AddLicense(out string message, string key);

        /// <summary>
        /// Deletes a license from database
        /// </summary>
        /// <param name="message">Returns an error description if operation fails</param>
        bool DeleteLicense(out string message);

        /// <summary>
        /// Checks if biagi online licensing service is alive
        /// </summary>
        bool IsPrirenorComAlive();

        /// <summary>
        /// Generates a licensing JEE file
        /// </summary>
        /// <param name="licensedUsers">Licensed users</param>
        /// <param name="expirationDate">Expiration date</param>
        /// <param name="customerName">Customer name</param>
        /// <param name="productCode">Product code</param>
        string GetJEELicense(int licensedUsers, System.DateTime expirationDate, string customerName, int productCode);

        /// <summary>
        /// Converts an activated serial to the JEE License XML format
        /// </summary>
        /// <param name="serialNumber">License serial number</param>
        string GetJEELicenseXml(string serialNumber);

        /// <summary>
        /// Checks if a license is volume or not
        /// </summary>
        /// <param name="serialNumber">License serial number</param>
        bool IsVolumeLicense(string serialNumber);

        /// <summary>
        /// Checks if a license can be transfered from one computer to another
        /// </summary>
        /// <param name="sourceComputerName">Computer name of the computer where the license is currently installed</param>
        /// <param name="sourceComputerId">Computer identifier that should be encoded inside the license currently installed.</param>
        /// <param name="targetComputerName">Computer name to transfer the license to</param>
        /// <param name="targetComputerId">Computer identifier to transfer the license to</param>
        /// <param name="message">Output parameter used to hold the error description</param>
        bool CanTransferLicense(string sourceComputerName, string sourceComputerId, string targetComputerName, string targetComputerId,
            out string message);

        /// <summary>
        /// Transfers a license from one computer to another.
        /// </summary>
        /// <param name="sourceComputerName">Computer name of the computer where the license is currently installed</param>
        /// <param name="sourceComputerId">Computer identifier that should be encoded inside the license currently installed.</param>
        /// <param name="targetComputerName">Computer name to transfer the license to</param>
        /// <param name="targetComputerId">Computer identifier to transfer the license to</param>
        /// <param name="message">Output parameter used to hold the error description</param>
        string TransferLicense(string sourceComputerName, string sourceComputerId,
            string targetComputerName, string targetComputerId, out string message);
    }
}
