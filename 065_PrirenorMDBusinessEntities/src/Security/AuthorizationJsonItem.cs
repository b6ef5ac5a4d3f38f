using System;
using System.Collections.Generic;

namespace Prirenor.MD.BusinessEntities.Security
{
    /// <summary>
    /// One item of an authorization configuration, as sent in JSON.
    /// </summary>
    public class AuthorizationJsonItem
    {
        public Guid? Id { get; set; }
        public AuthorizationItemType Type { get; set; }
        public List<AuthorizationJsonPermission> Permissions { get; set; }
    }

    /// <summary>
    /// One permission of an authorization item, as sent in JSON.
    /// </summary>
    public class AuthorizationJsonPermission
    {
        public AuthorizationPermissionType Type { get; set; }
        public AuthorizationJsonPermissionStatus Status { get; set; }
    }
}
