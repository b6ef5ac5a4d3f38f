/*
 * Pairs a permission type with an access status. Both properties have explicit backing fields but
 * behave like plain auto-properties, and each holds its enum's default zero value until set.
 */
using System;

namespace Prirenor.MD.BusinessEntities.Security
{
    public class Permission
    {
        private AuthorizationPermissionType _type;
        private AuthorizationPermissionStatus _access;
        public AuthorizationPermissionType Type
        {
            get
            {
                return _type;
            }
            set
            {
                _type = value;
            }
        }
        public AuthorizationPermissionStatus Access
        {
            get
            {
                return _access;
            }
            set
            {
                _access = value;
            }
        }
    }
}
