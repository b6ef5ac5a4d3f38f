/*
 * Hands out user licenses one at a time from a license group that the licensing runtime service
 * supplies on first use. The group and the remaining count stay cached until Refresh clears both,
 * so the next request fetches them again.
 */
using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using Prirenor.Interfaces.Licensing;
using Prirenor.Interfaces.Licensing.Model;

namespace PrireNor.LDAP
{
    public class LDAPLicenseManager
    {
        private LicenseGroup _license;
        private int _numAvailableLicenses;

        /// <summary>
        /// Tries to get a licence to add a new user.
        /// </summary>
        internal bool TryLicensingUser()
        {
            // Reading License first matters: on first use it loads the group and sets
            // _numAvailableLicenses, so testing the count before it would see 0 and refuse.
            if (License.IsUnlimited)
            {
                return true;
            }

            // For a limited group of 3 licenses, three calls succeed and the fourth returns false.
            if (_numAvailableLicenses > 0)
            {
                --_numAvailableLicenses;
                return true;
            }
            _numAvailableLicenses = 0;
            return false;
        }

        /// <summary>
        /// Refreshs licenses.
        /// </summary>
        internal void Refresh()
        {
            _license = null;
            _numAvailableLicenses = 0;
        }

        /// <summary>
        /// License of the environment.
        /// </summary>
        private LicenseGroup License
        {
            get
            {
                if (_license == null)
                {
                    _license = ServiceLocator.GlobalLazyComponentForLegacyCode<ILicensingRuntime>.Service.CanAddGroupOfUsers();
                    if (!_license.IsUnlimited)
                    {
                        _numAvailableLicenses = _license.NumLicenses;
                    }
                }

                return _license;
            }
        }
    }
}
