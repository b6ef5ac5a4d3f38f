/*
 * Wraps an Area that LocalizationResourceValueDepSurKeyManagerVO loads when the resource's table
 * entity has source "AREA" and content type 1. The manager builds this item with
 * Activator.CreateInstance, passing the loaded Area, and Serialize later reads Value to turn it
 * back into an int key.
 */
namespace PrireNor.PL.Entities.PrireNorObjects.Globalization.Lobs.LocalizationResourceValueDep.VOs.LocalizationResourceValueDepSurKeyItem
{
    using System.Diagnostics.CodeAnalysis;
    using PrireNor.PL.Entities.PrireNorObjects.Globalization.Lobs.LocalizationResourceValueDep.VOs.LocalizationResourceValueDepSurKeyItem;

    using PrireNor.PL.Entities.PrireNorObjects.Organizations;
    using PrireNor.PL.Entities.PrireNorObjects.Organizations.Data;
    using PrireNor.PL.PersistenceEngine.Attributes;

    /// <summary>
    /// Area Item
    /// </summary>
    public class AreaItem : ILocalizationResourceValueDepSurKeyItem
    {
        /// <summary>
        /// Area.
        /// </summary>
        private Area _area;
        /// <summary>
        /// Gets or sets Area.
        /// </summary>
        [ReferencingMethodAttribute(ReferencingMethodType.ById)]
        [ReferenceRelationUsedAttribute(false)]
        public Area Area { get { return _area; } set { _area = value; } }

        /// <summary>
        /// Value Property
        /// </summary>
        public int Value
        {
            // Reads idArea from the wrapped Area, which is the int that Serialize returns; a null
            // Area makes this throw NullReferenceException.
            get { return _area.idArea; }
            // Assigned values are discarded, so Value only changes when Area is replaced.
            set { return; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="area">Area</param>
        public AreaItem(Area area)
        {
            // Activator.CreateInstance in GetSystemEntity binds to this constructor by the Area
            // argument type.
            _area = area;
        }
    }
}
