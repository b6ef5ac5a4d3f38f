namespace Prirenor.Interfaces.Licensing
{
    /// <summary>
    /// Interface implemented by any class responsable for manage licensing.
    /// </summary>
    public interface IUserLicensingHelper
    {
        /// <summary>
        /// Gets the number of active users in the system depending if the concurrent users mode is enabled or not.
        /// </summary>
        /// <returns>Number of active users in the system.</returns>
        int GetActiveUsers();
    }
}
