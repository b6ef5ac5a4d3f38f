/*
 * Wraps a Location resolved for a localized value whose metadata table entity reports source
 * "LOCATION" and content type 1. Keys of 10000 and above never reach this item, because
 * Deserialize turns those keys into StringSimple.
 */
namespace PrireNor.PL.Entities.PrireNorObjects.Globalization.Lobs.LocalizationResourceValueDep.VOs.LocalizationResourceValueDepSurKeyItem
{
    using System.Diagnostics.CodeAnalysis;
    using PrireNor.PL.Entities.PrireNorObjects.Globalization.Lobs.LocalizationResourceValueDep.VOs.LocalizationResourceValueDepSurKeyItem;

    using PrireNor.PL.Entities.PrireNorObjects.Organizations;
    using PrireNor.PL.Entities.PrireNorObjects.Organizations.Data;
    using PrireNor.PL.PersistenceEngine.Attributes;
  

    /// <summary>
    /// Location Item
    /// </summary>
    public class LocationItem : ILocalizationResourceValueDepSurKeyItem
    {
        /// <summary>
        /// Location.
        /// </summary>
        private Location _location;
        /// <summary>
        /// Gets or sets Location.
        /// </summary>
        [ReferencingMethodAttribute(ReferencingMethodType.ById)]
        [ReferenceRelationUsedAttribute(false)]
        public Location Location { get { return _location; } set { _location = value; } }

        /// <summary>
        /// Value Property
        /// </summary>
        public int Value
        {
            // Serialize returns idLocation of the wrapped location; if no location is set, this
            // throws.
            get { return _location.idLocation; }
            // Setting Value has no effect.
            set { return; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="location">Location</param>
        public LocationItem(Location location)
        {
            // Matches the single Location argument that Activator.CreateInstance passes in
            // GetSystemEntity.
            _location = location;
        }
    }
}
