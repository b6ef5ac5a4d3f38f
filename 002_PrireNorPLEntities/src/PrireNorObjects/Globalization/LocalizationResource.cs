using System;
using System.Collections.Generic;
using PrireNor.PL.Entities.Interfaces;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Globalization
{
    /// <summary>
    /// Localization Resource Lob
    /// </summary>
    [Table("LgResource", TableContentType.Metadata)]
    public abstract class LocalizationResource
    {
        /// <summary>
        /// Id Property.
        /// </summary>
        /// <returns>Id property value</returns>
        [Column("idLgResource", CanBeNull = false)]
        [TypeColumnAttribute("Id")]
        public abstract int Id { get; set; }

        /// <summary>
        /// Name Property.
        /// </summary>
        /// <returns>Name property value</returns>
        [Column("lgResourceName", CanBeNull = false)]
        [TypeColumnAttribute("Name")]
        public abstract string Name { get; set; }

        /// <summary>
        /// Unique identifier to do operations.
        /// </summary>
        [TypeColumnAttribute("Guid")]
        [Column("guidLgResource", CanBeNull = false)]
        public abstract Guid Guid { get; set; }

        /// <summary>
        /// Gets or sets Deployment state.
        /// </summary>
        [Column("dplyLgResource", CanBeNull = false)]
        public abstract int DeploymentState { get; set; }

        /// <summary>
        /// Localization Resource Data Property.
        /// </summary>
        /// <returns>Localization Resource Data property value</returns>
        [CompositionMultipleRelationParts(true, "idLgResource")]
        public abstract List<LocalizationResourceData> LocalizationResourceDataList { get; set; }
    }
}
