using System;
using System.Collections.Generic;
using PrireNor.PL.PersistenceEngine.Attributes;
using PrireNor.PL.Entities.PrireNorObjects.Entities;
using PrireNor.Commons.Collections;

namespace PrireNor.PL.Entities.PrireNorObjects.Globalization
{
    /// <summary>
    /// Represents a localization resource entity metadata.
    /// </summary>
    [Table("LgEntityMetadata", TableContentType.Data)]
    public abstract class LocalizationResourceEntityMetadata
    {
        /// <summary>
        /// Gets or sets the id of the localization resource entity metadata.
        /// </summary>
        [Column("idLgEntityMetadata", CanBeNull = false)]
        [TypeColumn("Id")]
        public abstract int Id { get; set; }

        /// <summary>
        /// Gets or sets the entity attribute.
        /// </summary>
        [Column("idAttrib", CanBeNull = false)]
        [ReferenceRelationUsed(true)]
        public abstract Entities.Attribute Attrib { get; set; }

        /// <summary>
        /// Gets or sets the localization resource entity metadata Guid.
        /// </summary>
        [Column("guidLgEntityMetadata", CanBeNull = false)]
        [TypeColumn("Guid")]
        public abstract Guid Guid { get; set; }

        /// <summary>
        /// Gets or sets the deployment state.
        /// </summary>
        [Column("dplyLgEntityMetadata", CanBeNull = false)]
        public abstract int DeploymentState { get; set; }

        /// <summary>
        /// Gets or sets the localization resource entity data.
        /// </summary>
        [CompositionMultipleRelationParts(true, "idLgEntityMetadata")]
        public abstract List<LocalizationResourceEntityData> LocalizationResourceEntityDataList { get; set; }
    }
}
