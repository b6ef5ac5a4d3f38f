/*
 * Metadata object that lists authorization items for the object type given by
 * AuthorizationObjectType. It deploys with its parent and keeps the default NotSupported override
 * style.
 */
using Prirenor.Catalog;
using System;
using System.Collections.Generic;

namespace Prirenor.MD.BusinessEntities.Security
{
    public class Authorization : MetadataObject
    {
        /// <summary>
        /// Assigns a fresh random Guid, unlike the policy types, which use Guid.Empty.
        /// </summary>
        public Authorization() : base(Guid.NewGuid(), string.Empty)
        {
            DeployOnParent = true;
        }

        public Authorization(Guid id, string name) : base(id, name)
        {
            DeployOnParent = true;
        }
        public override Objects Type
        {
            get
            {
                return Objects.Authorization;
            }
        }
        public AuthorizationObjectType AuthorizationObjectType { get; set; }

        private List<AuthorizationItem> _items;
        public List<AuthorizationItem> Items 
        {
            get
            {
                // Created on first read. Setting null makes the next read create a fresh empty
                // list.
                if (_items == null)
		        {
			        _items = new List<AuthorizationItem>();
		        }
		        return _items;
            }
            set
            {
                _items = value;
            }
        }
    }
}
