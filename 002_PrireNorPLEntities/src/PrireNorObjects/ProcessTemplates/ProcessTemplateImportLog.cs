/*
 * Persistence mapping for one row of the metadata table of template import logs. It holds the
 * row's id, guid and creation time, two development baselines, an optional binary payload and an
 * integer deployment state. Every property is abstract, and its attributes tell the persistence
 * engine which column backs it.
 */
using System;
using PrireNor.PL.Entities.PrireNorObjects.Metadata.Deployment;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.ProcessTemplates
{
    [Table("BADplTemplateImportLog", TableContentType.Metadata)]
    public abstract class ProcessTemplateImportLog
    {

        [TypeColumn("Id"),
        Column("idTemplateImportLog", CanBeNull = false)]
        public abstract int Id { get; set; }

        [Column("guidTemplateImportLog", CanBeNull = false),
        TypeColumn("Guid")]
        public abstract Guid Guid { get; set; }

        [Column("tilCreationDate", CanBeNull = false)]
        public abstract DateTime TilCreationDate { get; set; }

        /// <summary>
        /// The previous and end baselines are exposed as DevelopmentBaseline objects but stored as
        /// ids. Unlike the other columns here, neither sets CanBeNull = false.
        /// </summary>
        [ReferenceRelationUsed(true),
        Column("idDevBaselinePrevious")]
        public abstract DevelopmentBaseline DevBaselinePrevious { get; set; }

        [ReferenceRelationUsed(true),
        Column("idDevBaselineEnd")]
        public abstract DevelopmentBaseline DevBaselineEnd { get; set; }

        /// <summary>
        /// Raw bytes with no format given here; it is the only payload column besides the keys and
        /// dates.
        /// </summary>
        [Column("tilBasicData")]
        public abstract byte[] TilBasicData { get; set; }

        /// <summary>
        /// A plain int with no enum shown here; it is mapped to the dply column that the other
        /// metadata entities here also carry.
        /// </summary>
        [Column("dplyTemplateImportLog", CanBeNull = false)]
        public abstract int DeploymentState { get; set; }
    }
}
