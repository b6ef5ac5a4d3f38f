// Stands in for the licence runtime of the licensing library (Prirenor.Licensing), which is not in the
// tree. No licence can be read or verified here, so every check refuses: there is no licence, it is
// not valid, the user limit is reached and no user or group of users may be added. It never grants.
using Prirenor.Injection.Attributes;
using Prirenor.Interfaces.Licensing;
using Prirenor.Interfaces.Licensing.Model;

namespace Prirenor.Licensing
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class LicensingRuntime : ILicensingRuntime
    {
        public RuntimeLicense GetLicense(out LicenseError? licenseError)
        {
            licenseError = LicenseError.UnauthorizedAccess;
            return null;
        }

        public bool CanAddNewUser()
        {
            return false;
        }

        public bool HasLicensedUsersExcedeed()
        {
            return true;
        }

        public bool LicenseIsValid(out LicenseError? licenseError)
        {
            licenseError = LicenseError.UnauthorizedAccess;
            return false;
        }

        public bool AreLicensedUsersLimitNear()
        {
            return true;
        }

        public int GetTrialUsers()
        {
            return 0;
        }

        public LicenseGroup CanAddGroupOfUsers(int? numUsers = null)
        {
            return new NoLicenses();
        }

        /// <summary>
        /// A limited group holding no licences.
        /// </summary>
        private class NoLicenses : LicenseGroup
        {
        }
    }
}
