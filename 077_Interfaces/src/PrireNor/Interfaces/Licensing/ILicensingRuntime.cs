using Prirenor.Interfaces.Licensing.Model;

namespace Prirenor.Interfaces.Licensing
{
    /// <summary>
    /// Interface implemented by any class responsable for manage licensing.
    /// </summary>
    public interface ILicensingRuntime
    {
        /// <summary>
        /// Retrieves the actual license in the system.
        /// </summary>
        /// <param name="licenseError">Error code licensing</param>
        /// <returns>Actual license in the system.</returns>
        RuntimeLicense GetLicense(out LicenseError? licenseError);

        /// <summary>
        /// Returns if a new user can login.
        /// </summary>
        /// <returns>True for new users. Otherwise False.</returns>
        bool CanAddNewUser();

        /// <summary>
        /// Checks if licensed users limit has been reached.
        /// </summary>
        /// <returns>True for exceded. Otherwise False.</returns>
        bool HasLicensedUsersExcedeed();

        /// <summary>
        /// Checks if a license is valid in terms of number of processes and expiration date.
        /// </summary>
        /// <param name="licenseError">If a serial is not valid.</param>
        /// <returns></returns>
        bool LicenseIsValid(out LicenseError? licenseError);

        /// <summary>
        /// Checks if licensed users limit is near to be exceded.
        /// </summary>
        /// <returns>True for exceded. Otherwise False.</returns>
        bool AreLicensedUsersLimitNear();

        /// <summary>
        /// Gets the number of allowed users defined by the trial
        /// </summary>
        /// <returns></returns>
        int GetTrialUsers();

        /// <summary>
        /// Gets the license group fo a number of normal users
        /// </summary>
        /// <param name="numUsers">Number of users to check if fit to the trian. Default 1</param>
        /// <returns>The license group where they should fit</returns>
        LicenseGroup CanAddGroupOfUsers(int? numUsers = null);
    }
}
