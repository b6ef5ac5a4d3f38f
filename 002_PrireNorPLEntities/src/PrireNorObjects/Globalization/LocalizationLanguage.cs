using System;
using PrireNor.PL.Entities.Interfaces;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Globalization
{
    /// <summary>
    /// Localization Language Lob
    /// </summary>
    [Table("LgLanguage", TableContentType.Metadata)]
    public abstract class LocalizationLanguage
    {
        /// <summary>
        /// Id Property.
        /// </summary>
        /// <returns>Id property value</returns>
        [Column("idLgLanguage", CanBeNull = false)]
        [TypeColumnAttribute("Id")]
        public abstract int Id { get; set; }

        /// <summary>
        /// Culture Name Property.
        /// </summary>
        /// <returns>Culture Name property value</returns>
        [Column("cultureName", CanBeNull = false)]
        [TypeColumnAttribute("Name")]
        public abstract string CultureName { get; set; }

        /// <summary>
        /// Language Property.
        /// </summary>
        /// <returns>Language property value</returns>
        [Column("language", CanBeNull = false)]
        public abstract string Language { get; set; }

        /// <summary>
        /// Country Property.
        /// </summary>
        /// <returns>Country property value</returns>
        [Column("country", CanBeNull = false)]
        public abstract string Country { get; set; }

        /// <summary>
        /// State Property.
        /// </summary>
        /// <returns>State property value</returns>
        [Column("state", CanBeNull = false)]
        public abstract bool State { get; set; }

        /// <summary>
        /// Culture Display Name Property.
        /// </summary>
        /// <returns>Culture Display property value</returns>
        [Column("cultureDisplayName", CanBeNull = false)]
        public abstract string CultureDisplayName { get; set; }

        /// <summary>
        /// Unique identifier to do operations.
        /// </summary>
        [TypeColumnAttribute("Guid")]
        [Column("guidLGLanguage", CanBeNull = false)]
        public abstract Guid Guid { get; set; }

        /// <summary>
        /// Gets or sets Deployment state.
        /// </summary>
        [Column("dplyLGLanguage", CanBeNull = false)]
        public abstract int DeploymentState { get; set; }
    }
}
