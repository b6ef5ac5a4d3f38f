using System.Collections.Generic;
using System.Xml.Serialization;
using Prirenor.Catalog;
using Prirenor.MD.BusinessEntities.Common;

namespace Prirenor.MD.BusinessEntities.MetadataSecurity
{
    /// <summary>
    /// Defines the authorization class.
    /// </summary>
    [System.Serializable]
    [XmlRoot("MetadataAuthorization")]
    public class MetadataAuthorization : MetadataObject
    {
        /// <summary>
        /// Initializes a new instance of the Authorization class.
        /// </summary>
        public MetadataAuthorization()
            : base(System.Guid.Empty, string.Empty)
        {
            // Does not deploy with the parent, unlike Authorization, which does.
            DeployOnParent = false;
        }

        /// <summary>
        /// Initializes a new instance of the Authorization class with a specific id and name.
        /// </summary>
        public MetadataAuthorization(System.Guid id, string name)
            : base(id, name)
        {
            DeployOnParent = false;
        }

        /// <summary>
        /// Gets the object type.
        /// </summary>
        public override Objects Type
        {
            // Fixed catalog kind for every metadata authorization.
            get { return Objects.MetadataAuthorization; }
        }

        private List<MetadataAuthorizationItem> _items;

        /// <summary>
        /// Gets or sets the collection of authorization items.
        /// </summary>
        public List<MetadataAuthorizationItem> Items
        {
            get
            {
                if (_items == null)
                {
                    _items = new List<MetadataAuthorizationItem>();
                }
                return _items;
            }
            set { _items = value; }
        }
    }
}
