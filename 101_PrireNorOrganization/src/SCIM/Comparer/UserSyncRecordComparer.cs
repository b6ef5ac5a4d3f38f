/*
 * Treats two sync records as the same user when both domain and user name match, ignoring case
 * under the invariant culture. The hash is built from the same two fields with the same comparer,
 * so hashed collections agree with Equals.
 */
using PrireNor.Organization.UserSync;
using System.Collections.Generic;
using System;

namespace PrireNor.Organization.SCIM.Comparer
{
    public class UserSyncRecordComparer : IEqualityComparer<UserSyncRecord>
    {
        public bool Equals(UserSyncRecord x, UserSyncRecord y)
        {
            // Any null argument gives false, even when both are null.
            if (x == null || y == null)
            {
                return false;
            }

            return string.Equals(x.Domain, y.Domain, StringComparison.InvariantCultureIgnoreCase) && string.Equals(x.UserName, y.UserName, StringComparison.InvariantCultureIgnoreCase);
        }

        public int GetHashCode(UserSyncRecord obj)
        {
            if (obj != null)
            {
                int domainHash = obj.Domain == null ? 0 : StringComparer.InvariantCultureIgnoreCase.GetHashCode(obj.Domain);
                int userNameHash = obj.UserName == null ? 0 : StringComparer.InvariantCultureIgnoreCase.GetHashCode(obj.UserName);
                // XOR means records with domain and user name swapped share a hash, but Equals
                // still tells them apart.
                return domainHash ^ userNameHash;
            }
            return 0;
        }
    }
}
