using System.Collections.Generic;

namespace Prirenor.MD.BusinessEntities.MetadataSecurity
{
    /// <summary>
    /// Defines the authorization item class.
    /// </summary>
    [System.Serializable]
    public class MetadataAuthorizationItem
    {
        /// <summary>
        /// Initializes a new instance of the authorization item class.
        /// </summary>
        public MetadataAuthorizationItem()
        {
        }

        /// <summary>
        /// Gets or sets the integrant the item is assigned to.
        /// </summary>
        public Integrant Assigned { get; set; }

        private List<MetadataAuthorizationPermission> _permissions;

        /// <summary>
        /// Gets or sets the permissions collection in the item.
        /// </summary>
        public List<MetadataAuthorizationPermission> Permissions
        {
            get
            {
                if (_permissions == null)
                {
                    _permissions = new List<MetadataAuthorizationPermission>();
                }
                return _permissions;
            }
            set { _permissions = value; }
        }
    }
}
