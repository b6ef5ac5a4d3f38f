/*
 * Wraps an OrganizationPosition for localized values whose table entity has source "ORGPOSITION".
 * Deserialize reaches this item only for keys below 10000, GetSystemEntity loads the position and
 * builds the item through Activator.CreateInstance, and Serialize reads Value to store the key
 * again.
 */
namespace PrireNor.PL.Entities.PrireNorObjects.Globalization.Lobs.LocalizationResourceValueDep.VOs.LocalizationResourceValueDepSurKeyItem
{
    using System.Diagnostics.CodeAnalysis;
    using PrireNor.PL.Entities.PrireNorObjects.Globalization.Lobs.LocalizationResourceValueDep.VOs.LocalizationResourceValueDepSurKeyItem;

    using PrireNor.PL.Entities.PrireNorObjects.Organizations;
    using PrireNor.PL.Entities.PrireNorObjects.Organizations.Data;
    using PrireNor.PL.PersistenceEngine.Attributes;

    /// <summary>
    /// Implements ILocalizationResourceValueDepSurKeyItem, so LocalizationResourceValueDepSurKeyVO
    /// can hold it alongside the other item kinds.
    /// </summary>
    public class OrgPositionItem : ILocalizationResourceValueDepSurKeyItem
    {
        /// <summary>
        /// Organization Position.
        /// </summary>
        private OrganizationPosition _organizationPosition;
        /// <summary>
        /// Gets or sets Organization Position.
        /// </summary>
        [ReferencingMethodAttribute(ReferencingMethodType.ById)]
        [ReferenceRelationUsedAttribute(false)]
        public OrganizationPosition OrganizationPosition { get { return _organizationPosition; } set { _organizationPosition = value; } }

        /// <summary>
        /// Value Property
        /// </summary>
        public int Value
        {
            // Returns the position's Id, which Serialize stores; this throws if
            // OrganizationPosition is null.
            get { return _organizationPosition.Id; }
            // Assigned values are discarded.
            set { return; }
        }

        /// <summary>
        /// OrgPosition Item
        /// </summary>
        /// <param name="organizationPosition">Organization Position Instance</param>
        public OrgPositionItem(OrganizationPosition organizationPosition)
        {
            // GetSystemEntity calls this by reflection with the loaded position.
            _organizationPosition = organizationPosition;
        }
    }
}
