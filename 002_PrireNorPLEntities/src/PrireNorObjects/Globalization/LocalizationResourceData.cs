using System;
using PrireNor.PL.Entities.Interfaces;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Globalization
{
    /// <summary>
    /// Localization Resource Data
    /// </summary>
    [Table("LgResourceData", TableContentType.Metadata)]
    public abstract class LocalizationResourceData
    {
        /// <summary>
        /// Localization Resource Data Id.
        /// </summary>
        [TypeColumnAttribute("Id")]
        [Column("idLgResourceData", CanBeNull = false)]
        public abstract int Id { get; set; }

        /// <summary>
        /// LocalizationLanguage Property.
        /// </summary>
        /// <returns>LocalizationLanguage property value</returns>
        [Column("idLgLanguage", CanBeNull = false)]
        [ReferenceRelationUsedAttribute(true)]
        public abstract LocalizationLanguage LocalizationLanguage { get; set; }

        /// <summary>
        /// LocalizationResource Property.
        /// </summary>
        /// <returns>LocalizationResource property value</returns>
        [Column("idLgResource", CanBeNull = false)]
        [CompositionMultipleRelationOwner(true)]
        public abstract LocalizationResource LocalizationResource { get; set; }

        /// <summary>
        /// Value Property.
        /// </summary>
        /// <returns>Value property value</returns>
        [Column("resValue", CanBeNull = false)]
        public abstract string ResourceValue { get; set; }

        /// <summary>
        /// Unique identifier to do operations.
        /// </summary>
        [TypeColumnAttribute("Guid")]
        [Column("guidLgResourceData", CanBeNull = false)]
        public abstract Guid Guid { get; set; }

        /// <summary>
        /// Gets or sets Deployment state.
        /// </summary>
        [Column("dplyLgResourceData", CanBeNull = false)]
        public abstract int DeploymentState { get; set; }
    }
}
