/*
 * Holds the time zone that the value manager loads for a localized value whose table entity has
 * source "BATIMEZONE". GetSystemEntity loads it with the surrogate key passed as a string, then
 * builds this item through reflection.
 */
namespace PrireNor.PL.Entities.PrireNorObjects.Globalization.Lobs.LocalizationResourceValueDep.VOs.LocalizationResourceValueDepSurKeyItem
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using PrireNor.PL.Entities.PrireNorObjects.Globalization.Lobs.LocalizationResourceValueDep.VOs.LocalizationResourceValueDepSurKeyItem;

    using PrireNor.PL.Entities.PrireNorObjects.Organizations;
    using PrireNor.PL.Entities.PrireNorObjects.Organizations.Data;
    using PrireNor.PL.PersistenceEngine.Attributes;

    /// <summary>
    /// TimeZone
    /// </summary>
    public class BaTimeZoneItem : ILocalizationResourceValueDepSurKeyItem
    {
        /// <summary>
        /// TimeZone.
        /// </summary>
        private Organizations.TimeZone _timezone;
        /// <summary>
        /// Gets or sets TimeZone.
        /// </summary>
        [ReferenceRelationUsedAttribute(false)]
        [ReferencingMethodAttribute(ReferencingMethodType.ById)]
        public Organizations.TimeZone Timezone { get { return _timezone; } set { _timezone = value; } }

        /// <summary>
        /// Value Property
        /// </summary>
        public int Value
        {
            // Returns idBATimeZone of the wrapped time zone; Serialize stores this int, and a null
            // time zone throws NullReferenceException.
            get { return _timezone.idBATimeZone; }
            // Ignores any assigned value, so the key only changes by replacing Timezone.
            set { return; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="timeZone">TimeZone</param>
        public BaTimeZoneItem(Organizations.TimeZone timeZone)
        {
            // The single argument of type Organizations.TimeZone lets
            // Activator.CreateInstance(typeof(BaTimeZoneItem), timeZone) bind to this constructor.
            _timezone = timeZone;
        }
    }
}
