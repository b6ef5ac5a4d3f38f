using System;
using PrireNor.PL.Entities.Interfaces;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Globalization
{
    /// <summary>
    /// Localization Resource Entity Data
    /// </summary>
    [Table("LgEntityData", TableContentType.Metadata)]
    public abstract class LocalizationResourceEntityData
    {
        /// <summary>
        /// Localization Resource Entity Data Id.
        /// </summary>
        [TypeColumnAttribute("Id")]
        [Column("idLgEntityData", CanBeNull = false)]
        public abstract int Id { get; set; }

        /// <summary>
        /// LocalizationLanguage Property.
        /// </summary>
        /// <returns>LocalizationLanguage property value</returns>
        [Column("idLgLanguage", CanBeNull = false)]
        [ReferenceRelationUsedAttribute(true)]
        public abstract LocalizationLanguage LgLanguage { get; set; }

        /// <summary>
        /// Entity metadata Property.
        /// </summary>
        [Column("idLgEntityMetadata", CanBeNull = false)]
        [CompositionMultipleRelationOwner(true)]
        public abstract LocalizationResourceEntityMetadata LgEntityMetadata { get; set; }

        /// <summary>
        /// SurrogateKey (PK table) Property.
        /// </summary>
        /// <returns>SurrogateKey (PK table) property value</returns>
        [Column("idSurrogateKey", CanBeNull = false)]
        public abstract string SurrogateKey { get; set; }

        /// <summary>
        /// Value Property.
        /// </summary>
        /// <returns>Value property value</returns>
        [Column("resValue", CanBeNull = false)]
        public abstract string ResValue { get; set; }

        /// <summary>
        /// Unique identifier to do operations.
        /// </summary>
        [TypeColumnAttribute("Guid")]
        [Column("guidLgEntityData", CanBeNull = false)]
        public abstract Guid Guid { get; set; }

        /// <summary>
        /// Gets or sets Deployment state.
        /// </summary>
        [Column("dplyLgEntityData", CanBeNull = false)]
        public abstract int DeploymentState { get; set; }
    }
}
