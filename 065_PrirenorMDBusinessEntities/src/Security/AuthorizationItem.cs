/*
 * One authorization entry: an item type, a user group, a role, a stakeholder entity and a list of
 * permissions.
 */
using Prirenor.MD.BusinessEntities.Entities;
using System;
using System.Collections.Generic;

namespace Prirenor.MD.BusinessEntities.Security
{
    public class AuthorizationItem
    {
        public AuthorizationItemType Type { get; set; }
        public AuthorizedUserGroup AuthorizationGroup { get; set; }
        public AuthorizedRole AuthorizationRole { get; set; }
        public Entity AuthorizationStakeholder { get; set; }

        private List<Permission> _permissions;
        public List<Permission> Permissions 
        {
            get
            {
                // Created on first read, so the getter never returns null. Setting null makes the
                // next read create a fresh empty list.
                if (_permissions == null)
		        {
			        _permissions = new List<Permission>();
		        }
		        return _permissions;
            }
            set
            {
                _permissions = value;
            }
        }
    }
}
