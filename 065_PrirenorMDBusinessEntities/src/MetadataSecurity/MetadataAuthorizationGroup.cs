using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Prirenor.MD.Catalog;

namespace Prirenor.MD.BusinessEntities.MetadataSecurity
{
    /// <summary>
    /// Profile containing access permissions over a metadata element
    /// </summary>
    [Serializable]
    public class MetadataAuthorizationGroup : Integrant
    {
        /// <summary>
        /// Authorization object list for this profile
        /// </summary>
        private List<IntegrantItem> _integrants;

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MetadataAuthorizationGroup"/> class.
        /// </summary>
        public MetadataAuthorizationGroup()
            : base(Guid.Empty, string.Empty)
        {
            // Groups default to Project; the Internal type must be passed in explicitly.
            GroupType = MetadataAuthorizationGroupType.Project;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MetadataAuthorizationGroup"/> class.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="name">The name.</param>
        public MetadataAuthorizationGroup(Guid id, string name)
            : base(id, name)
        {
            GroupType = MetadataAuthorizationGroupType.Project;
        }

        /// <summary> 
        /// Initializes a new instance of the <see cref="MetadataAuthorizationGroup"/> class.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="name">The name.</param>
        /// <param name="groupType">Type of the group.</param>
        public MetadataAuthorizationGroup(Guid id, string name, MetadataAuthorizationGroupType groupType)
            : base(id, name)
        {
            GroupType = groupType;
        }
        #endregion

        public override Prirenor.Catalog.Objects Type
        {
            get { return Prirenor.Catalog.Objects.MetadataAuthorizationGroup; }
        }

        public MetadataAuthorizationGroupType GroupType { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// Lazily created list, so the getter never returns null even after null is assigned.
        /// </summary>
        public List<IntegrantItem> Integrants
        {
            get
            {
                return _integrants ?? (_integrants = new List<IntegrantItem>());
            }
            // Replaces the list reference; callers that still hold the old list no longer affect
            // the group.
            set { _integrants = value; }
        }
    }
}
