/*
 * Represents an Organization chosen for a localized value when the table entity's source is "ORG".
 * The manager loads the organization by the key text and, if it is missing, records an
 * OrganizationNotFound error and yields null. Otherwise it creates this item by reflection with
 * the loaded organization.
 */
namespace PrireNor.PL.Entities.PrireNorObjects.Globalization.Lobs.LocalizationResourceValueDep.VOs.LocalizationResourceValueDepSurKeyItem
{
    using System.Diagnostics.CodeAnalysis;
    using PrireNor.PL.Entities.PrireNorObjects.Globalization.Lobs.LocalizationResourceValueDep.VOs.LocalizationResourceValueDepSurKeyItem;

    using PrireNor.PL.Entities.PrireNorObjects.Organizations;
    using PrireNor.PL.Entities.PrireNorObjects.Organizations.Data;
    using PrireNor.PL.PersistenceEngine.Attributes;

    /// <summary>
    /// Organization Resource item
    /// </summary>
    public class OrgItem : ILocalizationResourceValueDepSurKeyItem
    {
        /// <summary>
        /// Organization.
        /// </summary>
        private Organization _organization;
        /// <summary>
        /// Gets or sets Organization.
        /// </summary>
        [ReferencingMethodAttribute(ReferencingMethodType.ById)]
        [ReferenceRelationUsedAttribute(false)]
        public Organization Organization { get { return _organization; } set { _organization = value; } }

        /// <summary>
        /// Value Property
        /// </summary>
        [ReferencingMethodAttribute(ReferencingMethodType.ById)]
        public int Value
        {
            // idOrg of the wrapped organization is the value Serialize persists; Value throws
            // NullReferenceException if Organization is null.
            get { return _organization.idOrg; }
            // Writes are ignored, so the key cannot drift from Organization.
            set { return; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="organizations">Organization</param>
        public OrgItem(Organization organizations)
        {
            // Stores the reference it is given, so Organization returns the same loaded instance.
            _organization = organizations;
        }
    }
}
