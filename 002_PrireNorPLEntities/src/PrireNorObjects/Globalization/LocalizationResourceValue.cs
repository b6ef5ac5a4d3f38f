using System;
using PrireNor.PL.PersistenceEngine.Attributes;
using PrireNor.PL.Entities.PrireNorObjects.Globalization.Constant;

namespace PrireNor.PL.Entities.PrireNorObjects.Globalization
{
    /// <summary>
    /// Represent a LocalizationResource (resource)
    /// </summary>
    [Table("LgMdData", TableContentType.Data)]
    public abstract class LocalizationResourceValue
    {
        /// <summary>
        /// Gets or sets the word Id
        /// </summary>
        [TypeColumn("Id")]
        [Column("idLgMdData", CanBeNull = false)]
        public abstract int Id { get; set; }

        /// <summary>
        /// Gets or sets the lgMetadata
        /// </summary>
        [Column("idLgMetadata", CanBeNull = false)]
        [ReferenceRelationUsed(true)]
        public abstract LocalizationResourceMetadata LgMetadata { get; set; }

        /// <summary>
        /// Gets or sets the LgLanguage
        /// </summary>
        [ReferenceRelationUsed(true)]
        [Column("idLgLanguage", CanBeNull = false)]
        public abstract LocalizationLanguage LgLanguage { get; set; }

        /// <summary>
        /// Gets the SurrogateKey
        /// </summary>
        [Column("idSurrogateKey", CanBeNull = false)]
        public abstract Lobs.LocalizationResourceValueDep.VOs.LocalizationResourceValueDepSurKeyVOWrapper SurrogateKey { get; }

        /// <summary>
        /// Gets or sets the resource value
        /// </summary>
        [Column("resValue", CanBeNull = false)]
        public abstract string ResValue { get; set; }

        /// <summary>
        /// Gets or sets the word Guid
        /// </summary>
        [TypeColumn("Guid")]
        [Column("guidLgMdData", CanBeNull = false)]
        public abstract Guid Guid { get; set; }

        /// <summary>
        /// Gets or sets the word DeploymentState
        /// </summary>
        [Column("dplyLgMdData", CanBeNull = false)]
        public abstract int DeploymentState { get; set; }
    }
}
